using System.Collections.Generic;
using System.Linq;

namespace JALNERO.Core.Data
{
    /// <summary>One ship: its hull (a ShipData prefab name) and what is fitted to its slots.</summary>
    public class ShipPresetData
    {
        public string shipPrefabName = "";
        public List<ShipPresetTurret> turrets = new List<ShipPresetTurret>();
        public List<ShipPresetModule> modules = new List<ShipPresetModule>();
        public List<ShipPresetFighter> fighters = new List<ShipPresetFighter>();

        public class ShipPresetTurret
        {
            public string turretPrefabName;
            /// <summary>The hull slot's slotId.</summary>
            public int port;
        }

        public class ShipPresetModule
        {
            public string modulePrefabName;
            /// <summary>The hull slot's slotId.</summary>
            public int port;
        }

        public class ShipPresetFighter
        {
            public string fighterPrefabName;
            public int hangarSlot;
        }

        /// <summary>True when other has the same hull and the same fittings in the same slots, in any order.</summary>
        public bool Matches(ShipPresetData other)
        {
            return other != null && shipPrefabName == other.shipPrefabName
                && sameSet(turrets.Select(t => t.port + ":" + t.turretPrefabName), other.turrets.Select(t => t.port + ":" + t.turretPrefabName))
                && sameSet(modules.Select(m => m.port + ":" + m.modulePrefabName), other.modules.Select(m => m.port + ":" + m.modulePrefabName))
                && sameSet(fighters.Select(f => f.hangarSlot + ":" + f.fighterPrefabName), other.fighters.Select(f => f.hangarSlot + ":" + f.fighterPrefabName));
        }

        /// <summary>A copy that shares no list or fitting with this one.</summary>
        public ShipPresetData Clone()
        {
            return new ShipPresetData
            {
                shipPrefabName = shipPrefabName,
                turrets = turrets.Select(t => new ShipPresetTurret { turretPrefabName = t.turretPrefabName, port = t.port }).ToList(),
                modules = modules.Select(m => new ShipPresetModule { modulePrefabName = m.modulePrefabName, port = m.port }).ToList(),
                fighters = fighters.Select(f => new ShipPresetFighter { fighterPrefabName = f.fighterPrefabName, hangarSlot = f.hangarSlot }).ToList()
            };
        }

        private static bool sameSet(IEnumerable<string> a, IEnumerable<string> b)
        {
            return a.OrderBy(x => x).SequenceEqual(b.OrderBy(x => x));
        }
    }
}
