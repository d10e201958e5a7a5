/*
 * Answers whether any script in a campaign package names a given star system. It gathers the
 * campaign script and every mission script, then resolves the type behind each objective, trigger
 * and command. Reflection lists that type's public fields typed StarSystem or StarSystemAny, and
 * each such field's stored parameter value is compared with the ref name. The first match ends the
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using JALNERO.Core.Enums;
using JALNERO.Core.Starmap;
using JALNERO.Service;

namespace JALNERO.Editors.UI.Starmap {
    public class StarmapCheck {
        /// <summary>
        /// Field types that count as a star system reference; Contains needs an exact type match,
        /// so subclasses are not counted.
        /// </summary>
        private Type[] starSystemReferencingTypes = new Type[]{typeof(StarSystem), typeof(StarSystemAny)};
        
        public bool StarSystemIsReferenced(string refName, CampaignPackage cp) {
            List<DFScriptController> scripts = new List<DFScriptController>();
            scripts.Add(cp.campaignData);
            scripts.AddRange(cp.missionData.Values);
            
            // The campaign script is checked first, then the mission scripts in the dictionary's
            // order.
            for (int s = 0; s < scripts.Count; s++) {
                for (int c = 0; c < scripts[s].objectives.Count; c++) {
                    
                    //Check conditions
                    if (StarSystemIsReferenced(
                        Type.GetType(scripts[s].getFullyQualifiedConditionName((scripts[s].objectives[c] as DFScriptController.ConditionData).conditionType.ToString())),
                        (IHasParameters)scripts[s].objectives[c],
                        refName)) {
                        return true;
                    }
                }
                
                
                // Triggers resolve their type from the condition name, the same way objectives do.
                for (int c = 0; c < scripts[s].triggers.Count; c++) {
                    //Check conditions
                    if (StarSystemIsReferenced(
                        Type.GetType(scripts[s].getFullyQualifiedConditionName((scripts[s].triggers[c] as DFScriptController.ConditionData).conditionType.ToString())),
                        (IHasParameters)scripts[s].triggers[c],
                        refName)) {
                        return true;
                    }
                }
                
                // Commands resolve their type by formatting the script's command pool string with
                // the command name.
                for (int c = 0; c < scripts[s].commands.Count; c++) {
                    //Check commands
                    if (StarSystemIsReferenced(
                        Type.GetType(string.Format(scripts[s].getCommandPool(), scripts[s].commands[c].command)),
                        (IHasParameters)scripts[s].commands[c],
                        refName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares with string equality, so the stored value must match refName exactly, including
        /// case; a type with no star system fields gives false.
        /// </summary>
        public bool StarSystemIsReferenced(Type sourceType, IHasParameters itemObject, string refName) {
            List<string> fieldNames = GetStarSystemFieldNames(sourceType);
            for (int i = 0; i < fieldNames.Count; i++) {
                if (itemObject.getParameterData().getValue(fieldNames[i]) == refName) {
                    return true;
                }
            }
            return false;
        }

        public List<string> GetStarSystemFieldNames(Type sourceType) {
            List<string> fieldNames = new List<string>();
            // GetFields with no arguments returns only public fields.
            FieldInfo[] fieldInfos = sourceType.GetFields();
            for (int i = 0; i < fieldInfos.Length; i++) {
                if (starSystemReferencingTypes.Contains(fieldInfos[i].FieldType)) {
                    fieldNames.Add(fieldInfos[i].Name);
                }
            }
            return fieldNames;
        }
    }
}
