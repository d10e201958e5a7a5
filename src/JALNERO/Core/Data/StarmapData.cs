using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Core.Data
{
    /// <summary>A campaign's star map as saved: its star systems and where the player starts.</summary>
    public class StarmapData : GameData
    {
        public List<StarSystemData> starSystems = new List<StarSystemData>();
        /// <summary>refName of the system the player starts in.</summary>
        public string startingSystem = "";

        /// <summary>The system with this refName, or null.</summary>
        public StarSystemData findStarSystem(string refName)
        {
            return starSystems.Find(s => s.refName == refName);
        }

        public class StarSystemData : GameData
        {
            public Vector2 coords;
            public float mapSize = 1f;
            public bool isVisibleOnStarmap = true;
            public bool isUsable = true;
            public bool shipsCanSpawnHere = true;
            public bool canBuildStationHere;
            /// <summary>prefabName of the system's SpaceData.</summary>
            public string spaceData = "";
            /// <summary>prefabNames of the system's location effects.</summary>
            public List<string> locationEffects = new List<string>();
            /// <summary>refNames of the systems a wormhole leads to.</summary>
            public List<string> links = new List<string>();
            /// <summary>The ships in the system when a game starts, owned by populateItemsOwnerId.</summary>
            public List<ShipPresetData> populateItems = new List<ShipPresetData>();
            public int populateItemsOwnerId;
            /// <summary>The mission placed in the system, if any.</summary>
            public MissionData missionData;
        }
    }
}
