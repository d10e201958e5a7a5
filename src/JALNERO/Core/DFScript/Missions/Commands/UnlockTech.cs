using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Common;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Unlocks an item of the tech list for the player.</summary>
    public class UnlockTech : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField]
        public GameDataTechUnlockReference tech;
    }
}
