// Stand-in for the Unity engine (UnityEngine.dll): assets loaded by path from Player.DataPath/Resources.
// Text assets are real files; a prefab or art asset that has no file is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        /// <summary>
        /// Unity also loads other text files, such as .json and .csv, as a TextAsset; this stub
        /// finds only these three extensions.
        /// </summary>
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".bytes" };
        static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Object> s_provided = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (s_provided.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            if (s_loaded.TryGetValue((path, systemTypeInstance), out asset))
                return asset;
            // Where no asset exists at the path, Unity returns null; this stub instead makes a
            // blank GameObject, Texture2D, AudioClip or Material for those types, and gives null
            // only for other types.
            asset = LoadText(path, systemTypeInstance) ?? MakeBlank(path, systemTypeInstance);
            if ((object)asset != null)
                asset.name = LastSegment(path);
            s_loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        static TextAsset LoadText(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset)))
                return null;
            string basePath = Path.Combine(Player.DataPath, "Resources", path);
            foreach (string ext in s_textExtensions)
            {
                if (File.Exists(basePath + ext))
                    return new TextAsset(File.ReadAllBytes(basePath + ext));
            }
            return null;
        }

        static Object MakeBlank(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = new GameObject(LastSegment(path), false);
                prefab.isPlaceholder = true;
                return prefab;
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
                return new Texture2D(2, 2);
            if (type == typeof(AudioClip))
                return new AudioClip();
            if (type == typeof(Material))
                return new Material(Shader.Find("Diffuse"));
            return null;
        }

        static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // An asset the host provides at a path (what the project's asset folder would hold).
        internal static void Provide(string path, Object asset)
        {
            s_provided[path] = asset;
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }
    }
}
