/*
 * Keeps a lazily created singleton dictionary of string keys, stored as one JSON string under the
 * PlayerPrefs key "SaveData". Load must run before any other member, since data is only created
 * there. IsDirty is set by Set and Delete and cleared by Save, Load and Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace MelriTro
{
    public sealed class SaveDataManager
    {
        private static SaveDataManager instance;

        private Dictionary<string, object> data;

        public bool IsDirty
        {
            get;
            private set;
        }

        public static SaveDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SaveDataManager();
                }

                return instance;
            }
        }

        public bool HasKey(string key)
        {
            return data.ContainsKey(key);
        }

        public T Get<T>(string key, T defaultValue)
        {
            if (!HasKey(key))
            {
                return defaultValue;
            }

            // The cast must match the stored type exactly; reading an int with Get<long> throws
            // InvalidCastException.
            return (T)data[key];
        }

        public object Get(string key)
        {
            if (!HasKey(key))
            {
                return null;
            }
            return data[key];
        }

        public void Set<T>(string key, T value)
        {
            if (HasKey(key))
            {
                data[key] = value;
            }
            else
            {
                data.Add(key, value);
            }

            // Dirty is marked even when the new value equals the old one.
            IsDirty = true;
        }

        public void Delete(string key)
        {
            if (HasKey(key))
            {
                data.Remove(key);
            }
            // Dirty is marked even when the key was absent.
            IsDirty = true;
        }
        public void Save()
        {
            string json = JsonMapper.ToJson(data);

            PlayerPrefs.SetString("SaveData", json);
            PlayerPrefs.Save();

            IsDirty = false;
        }

        public void Load()
        {
            string json = PlayerPrefs.GetString("SaveData", "");

            // With no saved string the current data is kept. With no current data, or a parse that
            // yields null, an empty dictionary is used.
            if (json.Length > 0)
            {
                data = JsonMapper.ToObject<Dictionary<string, object>>(json);
            }
            if (data == null)
            {
                data = new Dictionary<string, object>();
            }

            IsDirty = false;
        }


        public void Clear()
        {
            data.Clear();

            // DeleteAll removes every PlayerPrefs key, not only "SaveData".
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();

            IsDirty = false;
        }
    }
}
