// Stand-in for the Unity engine's API (not the engine): the writable data folder, and PlayerPrefs kept in a file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        // Unity sets it to a writable folder of the user's; here the same kind of folder, and settable.
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
    }

    public static class PlayerPrefs
    {
        const string FILENAME = "PlayerPrefs.json";

        static string loadedPath;
        static Dictionary<string, double> prefs;

        // Read on first use of the current data folder.
        static Dictionary<string, double> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FILENAME);
                if (path != loadedPath)
                {
                    loadedPath = path;
                    prefs      = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(path)) : new Dictionary<string, double>();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out double value) ? (int)value : defaultValue;

        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out double value) ? (float)value : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Write();
        }

        static void Set(string key, double value)
        {
            Prefs[key] = value;
            // Writes the file on every change; Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            Write();
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedPath, JsonSerializer.Serialize(prefs));
        }
    }
}
