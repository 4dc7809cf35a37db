/*
 * Each type has its own dictionary, so one key can hold a string, an int and a float at the same
 * time. All three getters share the generic Get, and a setter overwrites any earlier value.
 * Nothing is ever removed.
 */
using System;
using System.Collections.Generic;

namespace Welnora.Core.Persistance
{
    /// <summary>
    /// Strings, ints and floats by key; a getter returns its default when the key was never set.
    /// </summary>
    [Serializable]
    public class CommonStatesData
    {
        /// <summary>
        /// Being static, this field is not serialized with an instance.
        /// </summary>
        public static string persistanceId = "common_states";

        private Dictionary<string, string> _strings = new Dictionary<string, string>();
        private Dictionary<string, int> _ints = new Dictionary<string, int>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public string GetString(string key, string defaultValue)
        {
            return Get(_strings, key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            _strings[key] = value;
        }

        public int GetInt(string key, int defaultValue)
        {
            return Get(_ints, key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public float GetFloat(string key, float defaultValue)
        {
            return Get(_floats, key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            _floats[key] = value;
        }

        /// <summary>
        /// A null key throws ArgumentNullException from TryGetValue instead of returning the
        /// default.
        /// </summary>
        private static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
        {
            T value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
