using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Storage
{
    /// <summary>
    /// Reads the game's data, JSON files under Resources.
    /// </summary>
    public static class JsonStore
    {
        public static List<T> LoadList<T>(string path)
        {
            return JsonConvert.DeserializeObject<List<T>>(Resources.Load<TextAsset>(path).text);
        }
    }
}
