using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Core.GameState;
using JALNERO.Core.GameState.Stock;
using JALNERO.Core.Tactical;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions.Items
{
    /// <summary>An item group in play: the ships it brings in, fitted as its data says, and the ships it has brought in.</summary>
    public class MissionItemGroup
    {
        public ItemGroupData itemGroupData;
        /// <summary>One preset per ship, with the hull's default fittings in the slots the data leaves empty.</summary>
        public List<ShipPresetData> presets = new List<ShipPresetData>();
        public List<ShipStock> createdShips = new List<ShipStock>();

        private readonly State state;

        public MissionItemGroup(ItemGroupData itemGroupData, State state)
        {
            this.itemGroupData = itemGroupData;
            this.state = state;
            updatePresetsToIncludeDefaults();
        }

        /// <summary>Rebuilds the presets from the group's data; the data itself is left as it is.</summary>
        public void updatePresetsToIncludeDefaults()
        {
            presets = itemGroupData.getFullList();
            foreach (ShipPresetData preset in presets)
            {
                ShipData hull = GameDataGlobal.find<ShipData>(preset.shipPrefabName);
                if (hull == null)
                {
                    continue;
                }
                ShipPresetData defaults = hull.defaultLoadout.shipPresetData;
                preset.turrets.AddRange(defaults.turrets.Where(d => !preset.turrets.Exists(t => t.port == d.port))
                    .Select(d => new ShipPresetData.ShipPresetTurret { turretPrefabName = d.turretPrefabName, port = d.port }).ToList());
                preset.modules.AddRange(defaults.modules.Where(d => !preset.modules.Exists(m => m.port == d.port))
                    .Select(d => new ShipPresetData.ShipPresetModule { modulePrefabName = d.modulePrefabName, port = d.port }).ToList());
                preset.fighters.AddRange(defaults.fighters.Where(d => !preset.fighters.Exists(f => f.hangarSlot == d.hangarSlot))
                    .Select(d => new ShipPresetData.ShipPresetFighter { fighterPrefabName = d.fighterPrefabName, hangarSlot = d.hangarSlot }).ToList());
            }
        }

        /// <summary>Brings in one ship per preset of the group's data as it is now, at the position, facing rotation.</summary>
        public void spawn(Vector3 position, Quaternion rotation)
        {
            updatePresetsToIncludeDefaults();
            foreach (ShipPresetData preset in presets)
            {
                createdShips.Add(new ShipStock(state, preset, SpaceModels.createShip(preset, position, rotation)));
            }
        }

        /// <summary>The models of the ships brought in that are still there.</summary>
        public List<GameObject> getGameObjects()
        {
            return createdShips.Where(s => s.createdGameObject != null).Select(s => s.createdGameObject).ToList();
        }
    }
}
