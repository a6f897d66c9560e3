/*
 * Keeps string preferences in memory and stores them in a key=value text file in the persistent
 * data folder. Every set writes the whole file again. One instance persists across scenes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Settings
{
    public class StoredPreferences : MonoBehaviour
    {
        private Dictionary<string, string> _values = new ();

        public static StoredPreferences Instance { get; private set; }

        public void Awake()
        {
            // A later duplicate destroys itself, so the first instance and its loaded values are
            // kept.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            // A missing file is created empty first, so Load can always open it.
            if (!File.Exists(Path.Join(Application.persistentDataPath, "prefs.txt")))
            {
                Save();
            }

            Load();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// A preset writes a default only when the key is absent, so values the user saved are not
        /// overwritten.
        /// </summary>
        public void PresetStr(string key, string val)
        {
            if (!_values.ContainsKey(key))
            {
                SetStr(key, val);
            }
        }

        public void PresetInt(string key, int val)
        {
            if (!_values.ContainsKey(key))
            {
                SetInt(key, val);
            }
        }
        
        public string GetStr(string key, string def = "")
        {
            return _values.GetValueOrDefault(key, def);
        }

        public int GetInt(string key, int def = -1)
        {
            // A missing key parses def's own text and gives def. Text that is not a number also
            // gives def.
            if (!int.TryParse(_values.GetValueOrDefault(key, def.ToString()), out var result))
            {
                return def;
            }

            return result;
        }

        public void SetStr(string key, string val)
        {
            _values[key] = val;
            Save();
        }

        public void SetInt(string key, int val)
        {
            _values[key] = val.ToString();
            Save();
        }

        private void Save()
        {
            // Each entry becomes one key=value line. Keys must not contain '=' and neither part
            // may contain a newline, or the line will not read back as written.
            var content = string.Join("\n", _values.Select(it => $"{it.Key}={it.Value}"));
            using StreamWriter stream = File.CreateText(Path.Join(Application.persistentDataPath, "prefs.txt"));
            stream.Write(content);
            stream.Flush();
        }

        private void Load()
        {
            using StreamReader stream = File.OpenText(Path.Join(Application.persistentDataPath, "prefs.txt"));
            // Splitting at the first '=' keeps any later '=' as part of the value. Lines without
            // '=', such as the empty file, are skipped.
            _values = stream.ReadToEnd().Split("\n").Select(it => it.Split('=', 2)).Where(it => it.Length == 2).ToDictionary(it => it[0], it => it[1]);
        }
    }
}
