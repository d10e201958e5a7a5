using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.Starmap;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Gives a faction a ship of a hull in a star system of the mission's map.</summary>
    public class GiveShip : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public ShipData ship;

        [ExposeInEditor, MapsToParameter, EditorFieldName]
        public Faction faction;

        [ExposeInEditor, MapsToParameter]
        public StarSystem starSystem;
    }
}
