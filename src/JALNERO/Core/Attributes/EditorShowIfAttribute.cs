using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Shows a field only while another field of the same form has (or has not) a given value. A
    /// field may carry several; it is shown when any one of them passes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class EditorShowIfAttribute : Attribute
    {
        public enum Operation
        {
            Equals,
            NotEquals
        }

        /// <summary>Name of the field whose value is tested.</summary>
        public string field;
        public Operation operation;
        /// <summary>The value as text, as the forms and the parameter store hold it.</summary>
        public string value;

        public EditorShowIfAttribute(string field, Operation operation, string value)
        {
            this.field = field;
            this.operation = operation;
            this.value = value;
        }

        /// <param name="currentValue">the tested field's current value as text; null when it has none</param>
        public bool doOp(string currentValue)
        {
            bool equal = string.Equals(currentValue, value, StringComparison.OrdinalIgnoreCase);
            return operation == Operation.Equals ? equal : !equal;
        }
    }
}
