using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using UnityEngine;

namespace JALNERO.Core.Starmap
{
    /// <summary>The star map of a game: its star systems, their links and where the player starts.</summary>
    public class StarMap
    {
        /// <summary>The space kept between the map's edge (the origin) and its outermost systems, in map units.</summary>
        public const float margin = 10f;

        public List<StarSystem> starSystems = new List<StarSystem>();
        public StarSystem startingSystem { get; set; }

        /// <param name="state">the game the map belongs to</param>
        public StarMap(State state)
        {
        }

        /// <summary>Replaces the map by the saved one; null leaves it empty. Links to unknown systems are dropped.</summary>
        public void createFromData(StarmapData data)
        {
            starSystems.Clear();
            startingSystem = null;
            if (data == null)
            {
                return;
            }
            foreach (StarmapData.StarSystemData systemData in data.starSystems)
            {
                starSystems.Add(fromData(systemData));
            }
            foreach (StarmapData.StarSystemData systemData in data.starSystems)
            {
                StarSystem starSystem = findByRefName(systemData.refName);
                foreach (string link in systemData.links)
                {
                    StarSystem other = findByRefName(link);
                    if (other != null)
                    {
                        starSystem.AddLink(other);
                    }
                }
            }
            startingSystem = findByRefName(data.startingSystem);
        }

        /// <summary>Marks every system explored, so the whole map shows.</summary>
        public void setExplored()
        {
            foreach (StarSystem starSystem in starSystems)
            {
                starSystem.isExplored = true;
            }
        }

        /// <summary>The map as saved.</summary>
        public StarmapData getData()
        {
            StarmapData data = new StarmapData();
            foreach (StarSystem starSystem in starSystems)
            {
                data.starSystems.Add(toData(starSystem));
            }
            data.startingSystem = startingSystem != null ? startingSystem.refName : "";
            return data;
        }

        /// <summary>The system with this refName, or null.</summary>
        public StarSystem findByRefName(string refName)
        {
            return starSystems.Find(s => s.refName == refName);
        }

        /// <summary>Removes the system and every link to it; the map has no start after removing its start.</summary>
        public void removeStarSystem(StarSystem starSystem)
        {
            foreach (StarSystem other in starSystem.links.ToList())
            {
                starSystem.RemoveLink(other);
            }
            starSystems.Remove(starSystem);
            if (startingSystem == starSystem)
            {
                startingSystem = null;
            }
        }

        /// <summary>Moves every system alike so that the outermost ones lie the margin away from the map's edges at x = 0 and y = 0.</summary>
        public void fixMargins()
        {
            if (starSystems.Count == 0)
            {
                return;
            }
            Vector2 offset = new Vector2(margin - starSystems.Min(s => s.coords.x), margin - starSystems.Min(s => s.coords.y));
            foreach (StarSystem starSystem in starSystems)
            {
                starSystem.coords = starSystem.coords + offset;
            }
        }

        private static StarSystem fromData(StarmapData.StarSystemData data)
        {
            StarSystem starSystem = new StarSystem();
            starSystem.refName = data.refName;
            starSystem.name = data.displayName;
            starSystem.coords = data.coords;
            starSystem.mapSize = data.mapSize;
            starSystem.isVisibleOnStarmap = data.isVisibleOnStarmap;
            starSystem.isUsable = data.isUsable;
            starSystem.shipsCanSpawnHere = data.shipsCanSpawnHere;
            starSystem.canBuildStationHere = data.canBuildStationHere;
            starSystem.spaceData = GameDataGlobal.find<SpaceData>(data.spaceData);
            starSystem.locationEffects = data.locationEffects.Select(e => GameDataGlobal.find<LocationEffect>(e)).Where(e => e != null).ToList();
            starSystem.populateItems = data.populateItems.Select(p => p.Clone()).ToList();
            starSystem.populateItemsOwnerId = data.populateItemsOwnerId;
            starSystem.missionData = data.missionData;
            return starSystem;
        }

        private static StarmapData.StarSystemData toData(StarSystem starSystem)
        {
            StarmapData.StarSystemData data = new StarmapData.StarSystemData();
            data.refName = starSystem.refName;
            data.displayName = starSystem.name;
            data.coords = starSystem.coords;
            data.mapSize = starSystem.mapSize;
            data.isVisibleOnStarmap = starSystem.isVisibleOnStarmap;
            data.isUsable = starSystem.isUsable;
            data.shipsCanSpawnHere = starSystem.shipsCanSpawnHere;
            data.canBuildStationHere = starSystem.canBuildStationHere;
            data.spaceData = starSystem.spaceData != null ? starSystem.spaceData.prefabName : "";
            data.locationEffects = starSystem.locationEffects.Select(e => e.prefabName).ToList();
            data.links = starSystem.links.Select(s => s.refName).ToList();
            data.populateItems = starSystem.populateItems.Select(p => p.Clone()).ToList();
            data.populateItemsOwnerId = starSystem.populateItemsOwnerId;
            data.missionData = starSystem.missionData;
            return data;
        }
    }
}
