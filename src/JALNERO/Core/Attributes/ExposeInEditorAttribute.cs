using System;
using System.Collections.Generic;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Shows a field in the editor's reflection forms. On a field it exposes that field; on a class
    /// it exposes the members named in fieldNames.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class ExposeInEditorAttribute : Attribute
    {
        public List<string> fieldNames;

        public ExposeInEditorAttribute(params string[] fieldNames)
        {
            this.fieldNames = new List<string>(fieldNames);
        }
    }
}
