// Stand-in for the Unity engine's API (not the engine): JSON through System.Text.Json, and the Resources folder.
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions PRETTY  = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? PRETTY : OPTIONS);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, OPTIONS);
    }

    // Reads the Resources folder that the build copies beside the program.
    public static class Resources
    {
        static string Root => Path.Combine(System.AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, Path.GetDirectoryName(path));
            // A missing folder throws DirectoryNotFoundException here; Unity's Resources.Load
            // returns null instead.
            return Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Select(Read<T>).FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Directory.GetFiles(Path.Combine(Root, path)).Select(Read<T>).ToArray();
        }

        // A TextAsset is a file's text; any other asset is its .json read with JsonUtility.
        static T Read<T>(string file) where T : Object
        {
            string text  = File.ReadAllText(file);
            T      asset = typeof(T) == typeof(TextAsset) ? (T)(Object)new TextAsset(text) : JsonUtility.FromJson<T>(text);
            asset.name   = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }
}
