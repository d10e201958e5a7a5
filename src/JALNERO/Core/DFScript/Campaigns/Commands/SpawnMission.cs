using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.DFScript.Common.ProxyTypes;

namespace JALNERO.Core.DFScript.Campaigns.Commands
{
    /// <summary>Makes a mission available in a star system of the campaign's map.</summary>
    public class SpawnMission : BaseCommand
    {
        /// <summary>The mission's refName.</summary>
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public MissionData mission;

        /// <summary>The system's refName.</summary>
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField]
        public StarSystemAny starSystem;
    }
}
