// Stand-in for UnityEngine's Resources, Sprite and TextAsset (Unity can't be had here; the art is missing).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // A blank placeholder for a missing image.
    public class Sprite : Object
    {
        public Vector2 size = new Vector2(100f, 100f);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Host hook: the prefab that Load<GameObject>(path) gives.
        public static void Register(string path, GameObject prefab) => prefabs[path] = prefab;

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (type == typeof(TextAsset))
            {
                if (string.IsNullOrEmpty(path)) return null;
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string f in new[] { file, file + ".json", file + ".txt" })
                    if (File.Exists(f))
                        return (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) };
                return null;
            }
            // Any non-empty path gives a blank sprite; Unity returns null when nothing is at the
            // path.
            if (type == typeof(Sprite))
                return string.IsNullOrEmpty(path) ? null : (T)(Object)new Sprite { name = path };
            if (type == typeof(GameObject))
            {
                // An unregistered path gives a new empty GameObject left in the scene; Unity
                // returns null.
                if (path != null && prefabs.TryGetValue(path, out GameObject prefab)) return (T)(Object)prefab;
                return (T)(Object)new GameObject(Path.GetFileName(path ?? ""));
            }
            return null;
        }
    }
}
