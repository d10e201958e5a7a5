using System.Collections.Generic;
using JALNERO.Core.Data.GameState.StateData;

namespace JALNERO.Core.Data.DFEditor
{
    /// <summary>How a test run of a mission from the editor starts.</summary>
    public class LaunchOverridesData : GameData
    {
        /// <summary>refName of the system the player starts in.</summary>
        public string startLocationSystem = "";
        /// <summary>refName of the neighbouring system the player's fleet arrives from.</summary>
        public string startingFleetArrivedFrom = "";
        public int playerResources;
        public ItemGroupData playerStartingFleet = new ItemGroupData();
        public List<TechFactionData> startingTech = new List<TechFactionData>();
        /// <summary>Replacement populations for the neighbours of the start system.</summary>
        public List<StarSystemOverrideData> starSystemOverrides = new List<StarSystemOverrideData>();

        public class StarSystemOverrideData
        {
            public string starSystem;
            public List<ShipPresetData> populateItems = new List<ShipPresetData>();
            public int populateItemsOwnerId;
        }

        /// <summary>True when the start system is on the map and the fleet arrives from one of its neighbours.</summary>
        public bool isValid(StarmapData starmapData)
        {
            StarmapData.StarSystemData start = starmapData == null ? null : starmapData.findStarSystem(startLocationSystem);
            return start != null && start.links.Contains(startingFleetArrivedFrom)
                && starmapData.findStarSystem(startingFleetArrivedFrom) != null;
        }
    }
}
