using System.Collections.Generic;

namespace JALNERO.Core.Data.DFScript
{
    /// <summary>One parameter of a script item: the condition or command field's name and its value as text.</summary>
    public class KVPData
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// The values of a script item's condition or command fields, kept as text under the field
    /// names (see MapsToParameterAttribute).
    /// </summary>
    public class ParameterData
    {
        public List<KVPData> parameters = new List<KVPData>();

        /// <summary>The value stored under key, or null when there is none.</summary>
        public string getValue(string key)
        {
            KVPData pair = find(key);
            return pair == null ? null : pair.value;
        }

        /// <summary>Replaces the value stored under key, or adds it.</summary>
        public void setValue(string key, string value)
        {
            KVPData pair = find(key);
            if (pair == null)
            {
                parameters.Add(new KVPData { key = key, value = value });
            }
            else
            {
                pair.value = value;
            }
        }

        public bool IsNullOrEmpty(string key)
        {
            return string.IsNullOrEmpty(getValue(key));
        }

        /// <summary>A copy whose entries are separate from this one's.</summary>
        public ParameterData clone()
        {
            ParameterData copy = new ParameterData();
            foreach (KVPData pair in parameters)
            {
                copy.parameters.Add(new KVPData { key = pair.key, value = pair.value });
            }
            return copy;
        }

        private KVPData find(string key)
        {
            return parameters.Find(p => p.key == key);
        }
    }
}
