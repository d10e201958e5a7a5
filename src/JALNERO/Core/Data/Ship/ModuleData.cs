/*
 * Module data whose sprite icon is not saved with its other fields but loaded from Resources under
 * prefabName each time an entry is parsed.
 */
using System;
using System.Collections.Generic;
using Defective.JSON;
using UnityEngine;

namespace JALNERO.Core.Data.Ship
{
    public class ModuleData : GameDataLootable
    {
        public static Dictionary<string, ModuleData> list = new Dictionary<string, ModuleData>();

        public ModuleType moduleType;
        [NonSerialized]
        public Sprite icon;

        public override void parse(JSONObject json)
        {
            base.parse(json);
            icon = Resources.Load<Sprite>(prefabName);
        }
    }
}
