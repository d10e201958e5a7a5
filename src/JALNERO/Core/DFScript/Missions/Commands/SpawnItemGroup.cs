using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Common;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Brings an item group's ships into the mission.</summary>
    public class SpawnItemGroup : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public ItemGroupData itemGroup;

        [ExposeInEditor, MapsToParameter]
        public CommandSpawnMethod spawnMethod;

        /// <summary>refName of the neighbouring system whose wormhole the ships come through.</summary>
        [ExposeInEditor, MapsToParameter, EditorShowIf("spawnMethod", EditorShowIfAttribute.Operation.Equals, "atWormhole")]
        public string sourceWormhole;
    }
}
