// Stand-in for the Defective.JSON "JSONObject" library: the members the editor and GameData call,
// handing parsing and printing on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Defective.JSON
{
    public class JSONObject
    {
        public enum Type { Null, String, Number, Object, Array, Bool }

        private readonly JToken token;

        private JSONObject(JToken token)
        {
            this.token = token ?? JValue.CreateNull();
        }

        /// <summary>An empty object.</summary>
        public JSONObject() : this(new JObject()) { }

        public JSONObject(string json) : this(JToken.Parse(json)) { }

        public static JSONObject emptyArray => new JSONObject(new JArray());
        public static JSONObject nullObject => new JSONObject(JValue.CreateNull());
        public static JSONObject CreateStringObject(string value) => new JSONObject(value == null ? JValue.CreateNull() : new JValue(value));
        public static JSONObject Create(bool value) => new JSONObject(new JValue(value));
        public static JSONObject Create(long value) => new JSONObject(new JValue(value));
        public static JSONObject Create(double value) => new JSONObject(new JValue(value));
        public static JSONObject Create(float value) => new JSONObject(new JValue(value));

        public Type type
        {
            get
            {
                switch (token.Type)
                {
                    case JTokenType.Object: return Type.Object;
                    case JTokenType.Array: return Type.Array;
                    case JTokenType.String: return Type.String;
                    case JTokenType.Boolean: return Type.Bool;
                    case JTokenType.Integer:
                    case JTokenType.Float: return Type.Number;
                    default: return Type.Null;
                }
            }
        }

        public bool isNull => type == Type.Null;

        /// <summary>The field's value, or null when the object has no such field.</summary>
        public JSONObject GetField(string name)
        {
            JToken child = (token as JObject)?[name];
            return child == null ? null : new JSONObject(child);
        }

        public List<string> keys => (token as JObject)?.Properties().Select(p => p.Name).ToList() ?? new List<string>();

        /// <summary>The elements of an array, or the values of an object in key order.</summary>
        public List<JSONObject> list
        {
            // Built anew on each read, so adding to or removing from the returned list changes
            // nothing, unlike Defective.JSON, where list and keys are the object's own stored
            // fields.
            get
            {
                if (token is JArray array) return array.Select(t => new JSONObject(t)).ToList();
                if (token is JObject obj) return obj.Properties().Select(p => new JSONObject(p.Value)).ToList();
                return new List<JSONObject>();
            }
        }

        public string stringValue => token.Type == JTokenType.String ? (string)token : null;
        public bool boolValue => token.Type == JTokenType.Boolean && (bool)token;
        public long longValue => type == Type.Number ? (long)(double)token : 0;
        public double doubleValue => type == Type.Number ? (double)token : 0;

        /// <summary>
        /// On a value that is not an object this stub throws InvalidCastException, while
        /// Defective.JSON turns the value into an object first and then adds the field.
        /// </summary>
        public void AddField(string name, JSONObject value)
        {
            ((JObject)token)[name] = (value ?? nullObject).token;
        }

        public void Add(JSONObject value)
        {
            ((JArray)token).Add((value ?? nullObject).token);
        }

        public override string ToString() => ToString(false);

        public string ToString(bool pretty) => token.ToString(pretty ? Formatting.Indented : Formatting.None);
    }
}
