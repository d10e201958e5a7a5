using System;
using System.Collections.Generic;
using Defective.JSON;
using UnityEngine;

namespace JALNERO.Core.Data.Ship
{
    /// <summary>A hull: its class, its slots and the loadout it comes with.</summary>
    public class ShipData : GameDataLootable
    {
        public static Dictionary<string, ShipData> list = new Dictionary<string, ShipData>();

        public WeightClass weightClass;
        public bool isStation;
        public bool isJumpGate;
        /// <summary>The preset a new ship of this hull starts from.</summary>
        public ItemGroupData.ItemData defaultLoadout = new ItemGroupData.ItemData();
        /// <summary>Turret and module slots; fighters go in the hangar instead.</summary>
        public List<Slot> slots = new List<Slot>();
        public int hangerCapacity;
        /// <summary>The picture rendered from the hull's model.</summary>
        [NonSerialized]
        public Sprite renderedSprite;

        public class Slot
        {
            public SubsystemTypes subsystemType;
            public int slotId;
            public PortSizes portSize;
            /// <summary>The module types a module slot takes.</summary>
            public List<ModuleType> portModuleType = new List<ModuleType>();
        }

        public override void parse(JSONObject json)
        {
            base.parse(json);
            renderedSprite = Resources.Load<Sprite>(prefabName);
        }
    }
}
