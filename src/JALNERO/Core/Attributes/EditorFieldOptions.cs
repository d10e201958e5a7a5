using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>Display options for a form field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorFieldOptions : Attribute
    {
        public enum EditorFieldOption
        {
            /// <summary>A text field of several lines.</summary>
            MultiLine
        }

        public EditorFieldOption[] options;

        public EditorFieldOptions(params EditorFieldOption[] options)
        {
            this.options = options;
        }
    }
}
