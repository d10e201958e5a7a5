using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Defective.JSON;
using JALNERO.Core.Data.Ship;

namespace JALNERO.Core.Data
{
    /// <summary>
    /// Game content, the same in every campaign: each type keeps its entries in a static list
    /// keyed by prefabName, filled once at boot from the content file.
    /// </summary>
    public class GameDataGlobal : GameData
    {
        public string prefabName;

        /// <summary>The content file shipped beside the program.</summary>
        public static readonly string contentPath = Path.Combine(AppContext.BaseDirectory, "content.json");

        /// <summary>The entry of type T with this prefab name, or null.</summary>
        public static T find<T>(string prefabName) where T : GameDataGlobal
        {
            IDictionary list = listOf(typeof(T));
            if (prefabName == null || list == null || !list.Contains(prefabName))
            {
                return null;
            }
            return (T)list[prefabName];
        }

        /// <summary>
        /// Reads the content file ({"&lt;ClassName&gt;":[{...}], ...}) into the lists of ShipData,
        /// TurretData, ModuleData, SpaceData and LocationEffect, replacing what they held, and lists
        /// every entry that tech can unlock in GameData.globalTechList.
        /// </summary>
        public static void loadContent(string path)
        {
            JSONObject json = new JSONObject(File.ReadAllText(path));
            fill(json, ShipData.list);
            fill(json, TurretData.list);
            fill(json, ModuleData.list);
            fill(json, SpaceData.list);
            fill(json, LocationEffect.list);

            globalTechList.Clear();
            foreach (IDictionary list in new IDictionary[] { ShipData.list, TurretData.list, ModuleData.list })
            {
                foreach (DictionaryEntry entry in list)
                {
                    globalTechList[(string)entry.Key] = (IGameDataTechUnlock)entry.Value;
                }
            }
        }

        private static void fill<T>(JSONObject json, Dictionary<string, T> list) where T : GameDataGlobal, new()
        {
            list.Clear();
            JSONObject entries = json.GetField(typeof(T).Name);
            if (entries == null)
            {
                return;
            }
            foreach (JSONObject entry in entries.list)
            {
                T item = new T();
                item.parse(entry);
                list[item.prefabName] = item;
            }
        }

        /// <summary>The static list field of a content type.</summary>
        private static IDictionary listOf(Type type)
        {
            FieldInfo field = type.GetField("list", BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : field.GetValue(null) as IDictionary;
        }
    }
}
