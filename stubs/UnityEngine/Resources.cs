// Stand-in for UnityEngine.Resources: loads data assets (ScriptableObjects from JSON, TextAssets) from Engine.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        /// <summary>
        /// A ScriptableObject made from "&lt;ResourcesPath&gt;/&lt;path&gt;.json", or a TextAsset read from
        /// "&lt;path&gt;" with any extension; null when there is no such file. Loaded assets are cached by path.
        /// </summary>
        public static T Load<T>(string path) where T : Object => LoadAsset(path, typeof(T)) as T;

        /// <summary>Loads at once; the request completes (isDone, completed) on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest(Load<T>(path));
            Engine.AddOperation(request);
            return request;
        }

        /// <summary>Every live object of the type: assets, inactive objects and components included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object obj in Engine.FindObjects(typeof(T), true))
            {
                result.Add((T)obj);
            }
            return result.ToArray();
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
            JsonAssets.ClearPlaceholders();
        }

        internal static Object LoadAsset(string path, Type type)
        {
            string key = path.Replace('\\', '/').Trim('/');
            if (s_cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached) && type.IsInstanceOfType(cached))
            {
                return cached;
            }
            Object asset = null;
            if (type == typeof(TextAsset))
            {
                asset = LoadText(key);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = LoadScriptableObject(key, type);
            }
            if (asset != null)
            {
                s_cache[key] = asset;
            }
            return asset;
        }

        private static Object LoadScriptableObject(string key, Type type)
        {
            string file = Path.Combine(Engine.ResourcesPath, key + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            ScriptableObject asset = ScriptableObject.Construct(AssetType(key, type));
            if (asset == null)
            {
                return null;
            }
            asset.name = Path.GetFileName(key);
            // Cached before its fields are read, so assets that name each other load once.
            s_cache[key] = asset;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file),
                    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    JsonAssets.Populate(asset, document.RootElement);
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("Data asset " + file + " is not valid JSON: " + e.Message);
            }
            ScriptableObject.Awaken(asset);
            return asset;
        }

        /// <summary>
        /// An asset file is of its own script's type: a file named after a class that derives from the
        /// requested type (a ClexConfig asset in a HeroConfig field) is made as that class.
        /// </summary>
        private static Type AssetType(string key, Type type)
        {
            string name = Path.GetFileName(key);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type named = assembly.GetType(name, false);
                if (named != null && !named.IsAbstract && type.IsAssignableFrom(named))
                {
                    return named;
                }
            }
            return type;
        }

        private static Object LoadText(string key)
        {
            string file = Path.Combine(Engine.ResourcesPath, key);
            if (!File.Exists(file))
            {
                file = null;
                string directory = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, key));
                if (Directory.Exists(directory))
                {
                    string[] candidates = Directory.GetFiles(directory, Path.GetFileName(key) + ".*");
                    Array.Sort(candidates, StringComparer.Ordinal);
                    foreach (string preferred in new[] { ".txt", ".bytes", ".json" })
                    {
                        foreach (string candidate in candidates)
                        {
                            if (file == null && candidate.EndsWith(preferred, StringComparison.OrdinalIgnoreCase))
                            {
                                file = candidate;
                            }
                        }
                    }
                    if (file == null && candidates.Length > 0)
                    {
                        file = candidates[0];
                    }
                }
            }
            if (file == null)
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(key);
            return asset;
        }
    }
}
