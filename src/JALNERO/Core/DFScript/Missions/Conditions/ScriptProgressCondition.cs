using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data.DFScript;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>Met when all the objectives are complete and all the triggers have fired.</summary>
    public class ScriptProgressCondition : BaseMissionCondition
    {
        [ExposeInEditor, MapsToParameter]
        public List<DFScriptController.ObjectiveData> objectives;

        [ExposeInEditor, MapsToParameter]
        public List<DFScriptController.TriggerData> triggers;
    }
}
