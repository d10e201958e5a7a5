using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Tactical;
using UnityEngine;

namespace JALNERO.Core.Starmap
{
    /// <summary>A star system of the star map: where it lies, what it is like and the systems its wormholes lead to.</summary>
    public class StarSystem
    {
        public string refName = "";
        public string name = "";
        public Vector2 coords;
        /// <summary>The size of the system's tactical space.</summary>
        public float mapSize = 1f;
        public bool isVisibleOnStarmap = true;
        public bool isUsable = true;
        public bool shipsCanSpawnHere = true;
        public bool canBuildStationHere;
        /// <summary>Whether the player has explored the system.</summary>
        public bool isExplored;
        public SpaceData spaceData;
        public List<LocationEffect> locationEffects = new List<LocationEffect>();
        /// <summary>The ships in the system when a game starts, owned by populateItemsOwnerId.</summary>
        public List<ShipPresetData> populateItems = new List<ShipPresetData>();
        public int populateItemsOwnerId;
        /// <summary>The mission that takes place here, or null.</summary>
        public MissionData missionData;
        /// <summary>The systems a wormhole leads to; a link is held by both systems.</summary>
        public List<StarSystem> links = new List<StarSystem>();
        /// <summary>The hub's model, made by Unpack.</summary>
        public GameObject hub;

        public void AddLink(StarSystem other)
        {
            if (other == this)
            {
                return;
            }
            if (!links.Contains(other))
            {
                links.Add(other);
            }
            if (!other.links.Contains(this))
            {
                other.links.Add(this);
            }
        }

        public void RemoveLink(StarSystem other)
        {
            links.Remove(other);
            other.links.Remove(this);
        }

        /// <summary>Makes the models of the system's tactical space: the hub and one wormhole per link, which it returns.</summary>
        public List<GameObject> Unpack()
        {
            hub = SpaceModels.createHub(this);
            List<GameObject> wormholes = new List<GameObject>();
            foreach (StarSystem link in links)
            {
                wormholes.Add(SpaceModels.createWormhole(this, link));
            }
            return wormholes;
        }
    }
}
