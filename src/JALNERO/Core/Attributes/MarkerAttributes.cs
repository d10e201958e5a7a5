using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// The field of a condition or command class is stored in its item's parameter data, under the
    /// field's name, instead of in a field of the item.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MapsToParameterAttribute : Attribute { }

    /// <summary>The field's value is shown in the collapsed summary line of its editor.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorFieldNameAttribute : Attribute { }

    /// <summary>Marks a List&lt;Output&gt; field as an event that commands can be attached to.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorEventListAttribute : Attribute { }

    /// <summary>Validation reports the parameter when it is shown in the form and left empty.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ValidationIsRequiredFieldAttribute : Attribute { }
}
