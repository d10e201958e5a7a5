using System;
using System.Collections.Generic;

namespace JALNERO.Core.Data
{
    /// <summary>A named group of ships that a script spawns and watches as one; scripts refer to it by refName.</summary>
    public class ItemGroupData : GameData
    {
        public List<ItemData> items = new List<ItemData>();

        public ItemGroupData()
        {
            refName = Guid.NewGuid().ToString("N");
            displayName = "";
        }

        /// <summary>count ships of one preset.</summary>
        public class ItemData
        {
            public int count = 1;
            public ShipPresetData shipPresetData = new ShipPresetData();
        }

        /// <summary>One preset per ship: each item's preset repeated count times.</summary>
        public List<ShipPresetData> getFullList()
        {
            List<ShipPresetData> ships = new List<ShipPresetData>();
            foreach (ItemData item in items)
            {
                for (int i = 0; i < item.count; i++)
                {
                    ships.Add(item.shipPresetData.Clone());
                }
            }
            return ships;
        }
    }
}
