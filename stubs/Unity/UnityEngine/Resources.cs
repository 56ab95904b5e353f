// Stand-in for UnityEngine's Resources: views, JSON text assets and placeholder sounds and fonts (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static string Folder
        {
            get
            {
                string dir = Player.game != null ? Path.GetDirectoryName(Player.game.Location) : AppContext.BaseDirectory;
                return Path.Combine(dir, "Resources");
            }
        }

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object found))
            {
                return found;
            }
            Object asset = null;
            string file = Path.Combine(Folder, path + ".json");
            string fileName = Path.GetFileName(path);
            if (path.StartsWith("Prefabs/"))
            {
                asset = View.Build(fileName, File.Exists(file) ? File.ReadAllText(file) : null);
            }
            else if (path.StartsWith("Sounds/"))
            {
                // Sounds/ and Fonts/ paths give a named placeholder even where no such asset
                // exists, while Unity's Load returns null then.
                asset = new AudioClip { name = fileName };
            }
            else if (path.StartsWith("Fonts/"))
            {
                asset = new Font { name = fileName };
            }
            else if (File.Exists(file))
            {
                asset = new TextAsset(File.ReadAllText(file)) { name = fileName };
            }
            if (asset != null)
            {
                assets[path] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees assets no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
