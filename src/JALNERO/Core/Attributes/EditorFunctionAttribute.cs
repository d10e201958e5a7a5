using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Adds a button to the form of a script class; pressing it raises the editor function event
    /// with this attribute and the edited item, and the editor part that knows functionInternalName
    /// acts on it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditorFunctionAttribute : Attribute
    {
        /// <summary>The button's label.</summary>
        public string functionName;
        /// <summary>The name the handlers match, e.g. "selectSpawn".</summary>
        public string functionInternalName;

        public EditorFunctionAttribute(string functionName, string functionInternalName)
        {
            this.functionName = functionName;
            this.functionInternalName = functionInternalName;
        }
    }
}
