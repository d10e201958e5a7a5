using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using UnityEngine.Timeline;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Plays a cutscene (a timeline of the campaign's asset bundle).</summary>
    public class PlayCutscene : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public TimelineAsset cutscene;

        [ExposeInEditor, MapsToParameter]
        public bool skippable = true;
    }
}
