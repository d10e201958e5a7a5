using JALNERO.Core.Attributes;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Starts watching an objective, a trigger or both.</summary>
    public class Activate : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, EditorFieldName]
        public DFScriptController.ObjectiveData objective;

        [ExposeInEditor, MapsToParameter, EditorFieldName]
        public DFScriptController.TriggerData trigger;
    }
}
