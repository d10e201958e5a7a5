/*
 * Saves game data to JSON and loads it back by reflection over public instance fields that are
 * neither readonly nor [NonSerialized]. getJSONObject wraps the encoded object in a one-element
 * array under its runtime class name. load<T> returns the entries under T's name, and parse fills
 * one object from each. toJSON and fromJSON recurse through plain values, dictionaries, lists,
 * arrays and nested objects, and a field missing from the JSON keeps its current value.
 */
using Defective.JSON;
using JALNERO.Core.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace JALNERO.Core.Data
{
    /// <summary>
    /// Base of the game's data. Saved by reflection over its public fields, as
    /// {"&lt;ClassName&gt;":[{field: value, ...}]}; nested data, lists and dictionaries included.
    /// </summary>
    public class GameData
    {
        /// <summary>Extension of the data files, without the dot.</summary>
        public static string extension = "json";

        /// <summary>Every piece of game content that tech can unlock, by prefab name; filled at boot.</summary>
        public static Dictionary<string, IGameDataTechUnlock> globalTechList = new Dictionary<string, IGameDataTechUnlock>();

        public string refName;
        [ExposeInEditor]
        public string displayName;

        /// <summary>
        /// Private, so it is never saved or loaded; it has to be set again after parsing.
        /// </summary>
        private CampaignPackage campaignPackage;

        /// <summary>The package the data belongs to, once it is set.</summary>
        public CampaignPackage getCampaignPackage() => campaignPackage;

        public void setCampaignPackage(CampaignPackage package) => campaignPackage = package;

        /// <summary>The entries stored in the file under T's class name.</summary>
        public static List<JSONObject> load<T>(FileInfo file) where T : GameData
        {
            JSONObject json = new JSONObject(File.ReadAllText(file.FullName));
            // Uses T's own name, so a file saved from a FactionData is found only by
            // load<FactionData>, not by load<GameData>.
            JSONObject entries = json.GetField(typeof(T).Name);
            // An absent entry gives an empty list rather than null.
            return entries == null ? new List<JSONObject>() : entries.list;
        }

        /// <param name="skipNulls">leaves out the fields that hold null</param>
        public JSONObject getJSONObject(bool skipNulls = false)
        {
            JSONObject list = JSONObject.emptyArray;
            list.Add(toJSON(this, GetType(), skipNulls));
            JSONObject json = new JSONObject();
            json.AddField(GetType().Name, list);
            return json;
        }

        /// <summary>Fills the public fields found in one entry; fields it lacks keep their value.</summary>
        public virtual void parse(JSONObject json)
        {
            fillFields(this, json);
        }

        private static IEnumerable<FieldInfo> savedFields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                {
                    yield return field;
                }
            }
        }

        private static JSONObject toJSON(object value, Type type, bool skipNulls)
        {
            if (value == null) return JSONObject.nullObject;
            // The runtime type, not the declared one, picks the encoding, so a subclass's own
            // fields are saved too; loading goes by the declared field type.
            type = value.GetType();
            if (value is string s) return JSONObject.CreateStringObject(s);
            if (value is bool b) return JSONObject.Create(b);
            if (type.IsEnum) return JSONObject.CreateStringObject(value.ToString());
            // These are caught before IsPrimitive so floats and doubles keep their fraction.
            if (value is float f) return JSONObject.Create(f);
            if (value is double d) return JSONObject.Create(d);
            // Other primitives become a long: a char gives its code, and a ulong above
            // long.MaxValue throws OverflowException.
            if (type.IsPrimitive) return JSONObject.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (value is IDictionary dictionary)
            {
                JSONObject obj = new JSONObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Keys are written with ToString, so key 3 becomes "3"; fromJSON restores them
                    // as strings, so only string keys load back.
                    obj.AddField(entry.Key.ToString(), toJSON(entry.Value, null, skipNulls));
                }
                return obj;
            }
            if (value is IList items)
            {
                JSONObject array = JSONObject.emptyArray;
                foreach (object item in items)
                {
                    array.Add(toJSON(item, null, skipNulls));
                }
                return array;
            }
            JSONObject fields = new JSONObject();
            foreach (FieldInfo field in savedFields(type))
            {
                object fieldValue = field.GetValue(value);
                // With skipNulls a null field is left out, so on loading it keeps whatever value
                // the object already has.
                if (fieldValue != null || !skipNulls)
                {
                    fields.AddField(field.Name, toJSON(fieldValue, field.FieldType, skipNulls));
                }
            }
            return fields;
        }

        private static void fillFields(object target, JSONObject json)
        {
            foreach (FieldInfo field in savedFields(target.GetType()))
            {
                JSONObject value = json.GetField(field.Name);
                if (value != null)
                {
                    field.SetValue(target, fromJSON(value, field.FieldType));
                }
            }
        }

        private static object fromJSON(JSONObject json, Type type)
        {
            // JSON null gives 0 or false for value types and null otherwise.
            if (json.isNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // A non-string value keeps its JSON text, so 5 becomes "5".
            if (type == typeof(string)) return json.stringValue ?? json.ToString();
            if (type == typeof(bool)) return json.boolValue;
            if (type.IsEnum)
            {
                // Accepts a number or a name; Enum.Parse is case-sensitive and throws
                // ArgumentException on an unknown name.
                return json.type == JSONObject.Type.Number ? Enum.ToObject(type, json.longValue) : Enum.Parse(type, json.stringValue);
            }
            // Goes through double, so integer types round to nearest with ties to even (2.5 gives
            // 2, 3.7 gives 4), and out-of-range values throw OverflowException.
            if (type.IsPrimitive) return Convert.ChangeType(json.doubleValue, type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                List<JSONObject> elements = json.list;
                Array array = Array.CreateInstance(type.GetElementType(), elements.Count);
                for (int i = 0; i < elements.Count; i++)
                {
                    array.SetValue(fromJSON(elements[i], type.GetElementType()), i);
                }
                return array;
            }
            // true admits a non-public parameterless constructor; a type with none throws
            // MissingMethodException.
            object result = Activator.CreateInstance(type, true);
            if (result is IDictionary dictionary)
            {
                Type valueType = type.GetGenericArguments()[1];
                List<JSONObject> values = json.list;
                for (int i = 0; i < values.Count; i++)
                {
                    // Keys and values are paired by position, so both lists must share one order.
                    dictionary[json.keys[i]] = fromJSON(values[i], valueType);
                }
            }
            else if (result is IList list)
            {
                Type itemType = type.GetGenericArguments()[0];
                foreach (JSONObject item in json.list)
                {
                    list.Add(fromJSON(item, itemType));
                }
            }
            else
            {
                fillFields(result, json);
            }
            return result;
        }
    }
}
