using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data.DFScript;
using UnityEngine;

namespace JALNERO.Core.DFScript.Common
{
    /// <summary>Completes new command items from their command class.</summary>
    public static class CommandInfo
    {
        /// <summary>
        /// Gives the item a refName if it has none, and every parameter it lacks the default value
        /// of the command class found through commandPool.
        /// </summary>
        public static void fillUnspecifiedFields(DFScriptController.CommandData cd, string commandPool)
        {
            if (string.IsNullOrEmpty(cd.refName))
            {
                cd.refName = Guid.NewGuid().ToString("N");
            }
            fillParameters(cd.parameterData, Type.GetType(string.Format(commandPool, cd.command)));
        }

        /// <summary>Adds the class's default value, as text, for each MapsToParameter field missing from parameters.</summary>
        internal static void fillParameters(ParameterData parameters, Type scriptClass)
        {
            if (scriptClass == null)
            {
                return;
            }
            object defaults = Activator.CreateInstance(scriptClass);
            foreach (FieldInfo field in scriptClass.GetFields())
            {
                if (field.IsDefined(typeof(MapsToParameterAttribute), true) && parameters.getValue(field.Name) == null)
                {
                    parameters.setValue(field.Name, asText(field.GetValue(defaults)));
                }
            }
        }

        /// <summary>The text form the editor's fields store: "True"/"False", enum names, "x,y,z" for vectors.</summary>
        private static string asText(object value)
        {
            if (value == null || (value is IEnumerable && !(value is string)))
            {
                return "";
            }
            if (value is Vector3 v)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z);
            }
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
