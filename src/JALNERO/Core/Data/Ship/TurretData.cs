/*
 * Turret data that keeps its large icon out of the JSON through [NonSerialized] and loads it from
 * Resources by prefabName after every parse.
 */
using System;
using System.Collections.Generic;
using Defective.JSON;
using UnityEngine;

namespace JALNERO.Core.Data.Ship
{
    public class TurretData : GameDataLootable
    {
        public static Dictionary<string, TurretData> list = new Dictionary<string, TurretData>();

        public PortSizes portSize;
        [NonSerialized]
        public Sprite largeIcon;

        public override void parse(JSONObject json)
        {
            base.parse(json);
            largeIcon = Resources.Load<Sprite>(prefabName);
        }
    }
}
