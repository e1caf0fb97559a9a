// Stand-in for Soomla's core storage (KeyValueStorage, CoreEvents): a working file store, one JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
    public static class KeyValueStorage
    {
        const string FileName = "soomla_kvs.json";

        // Read on each access, so a changed persistentDataPath or a removed file is seen at once.
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, string> Load()
        {
            string path = FilePath;
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(values));
            File.Move(path + ".tmp", path, true);
        }

        public static string GetValue(string key)
        {
            string val;
            return Load().TryGetValue(key, out val) ? val : null;
        }

        public static void SetValue(string key, string val)
        {
            var values = Load();
            values[key] = val;
            Save(values);
        }

        public static void Purge()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static class CoreEvents
    {
        public static void Initialize() { }
    }
}
