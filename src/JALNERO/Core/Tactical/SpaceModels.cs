// Stands in for the game: the models of the tactical space (a system's hub, its wormholes, the
// ships) are the game's 3D world, a host that is not rebuilt here. Each model is a plain
// GameObject with the parts the editor reads: a box collider to click, and a UnitPrefabInfo on
// each ship.
using DF.Export.UnitPrefab;
using JALNERO.Core.Data;
using JALNERO.Core.Starmap;
using UnityEngine;

namespace JALNERO.Core.Tactical
{
    /// <summary>Creates the models of the tactical space.</summary>
    public static class SpaceModels
    {
        /// <summary>Distance of the wormholes from the hub, for a system of mapSize 1.</summary>
        public const float wormholeDistance = 500f;

        /// <summary>The hub of the system, at the centre of its space.</summary>
        public static GameObject createHub(StarSystem starSystem)
        {
            GameObject hub = new GameObject("Hub " + starSystem.name);
            hub.AddComponent<BoxCollider>();
            return hub;
        }

        /// <summary>The wormhole to a linked system, named after it, placed in that system's direction on the star map.</summary>
        public static GameObject createWormhole(StarSystem from, StarSystem to)
        {
            GameObject wormhole = new GameObject(to.name);
            wormhole.AddComponent<BoxCollider>();
            Vector2 direction = to.coords - from.coords;
            if (direction.magnitude > 0)
            {
                direction = direction / direction.magnitude;
            }
            wormhole.transform.position = new Vector3(direction.x, 0, direction.y) * wormholeDistance * from.mapSize;
            return wormhole;
        }

        /// <summary>A ship of the preset's hull, on the units' layer.</summary>
        public static GameObject createShip(ShipPresetData preset, Vector3 position, Quaternion rotation)
        {
            GameObject ship = new GameObject(preset.shipPrefabName);
            ship.layer = LayerMask.NameToLayer(ShipSelection.unitLayer);
            ship.AddComponent<BoxCollider>();
            ship.AddComponent<UnitPrefabInfo>();
            ship.transform.position = position;
            ship.transform.rotation = rotation;
            return ship;
        }
    }
}
