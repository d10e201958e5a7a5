/*
 * Scans the types in every loaded assembly whose name starts with the project prefix. It returns
 * only types whose immediate base is the given type, so deeper subclasses are left out. One lookup
 * finds condition classes and can filter them through the script controller's availability check.
 * The other finds BaseCommand classes in one exact namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	/// <summary>
	/// Finds script types by reflection across loaded assemblies whose names start with "JALNERO".
	/// </summary>
	public class DFScriptHelper
	{
		public static List<Type> getActuatorTypesForBase(Type baseType, DFScriptController scriptController = null)
		{
			var allTypes = new List<Type>();
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.StartsWith("JALNERO")).ToList();
			foreach (var assembly in assemblies)
			{
				foreach (var t in assembly.GetTypes())
				{
					if (t.BaseType == baseType)
					{
						// Drops the last "Condition" and everything after it, so "KillCondition"
						// becomes "Kill". A type name without "Condition" makes LastIndexOf return
						// -1, and Substring then throws.
						var conditionName = t.Name.Substring(0, t.Name.LastIndexOf("Condition"));
						if (scriptController == null || scriptController.isConditionAvailable(conditionName))
						{
							allTypes.Add(t);
						}
					}
				}
			}

			return allTypes;
		}

		public static List<Type> getCommandTypesForPool(string commandPool)
		{
			var allTypes = new List<Type>();
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.StartsWith("JALNERO")).ToList();
			foreach (var assembly in assemblies)
			{
				// The namespace match is exact and ordinal, so types in nested namespaces are not
				// included.
				foreach (var t in assembly.GetTypes().Where(t => string.Equals(t.Namespace, commandPool, StringComparison.Ordinal)).ToArray())
				{
					if (t.BaseType == typeof(BaseCommand))
					{
						allTypes.Add(t);
					}
				}
			}
			return allTypes;
		}
	}
}
