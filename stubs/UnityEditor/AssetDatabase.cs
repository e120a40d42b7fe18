// Stand-in for UnityEditor's AssetDatabase and importers: an in-memory asset database of folders
// and assets by path; nothing is written to disk.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        private const string Root = "Assets";
        private static readonly Dictionary<string, string> folders = new Dictionary<string, string> { [Root] = NewGuid() };
        private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<Object, string> pathOf = new Dictionary<Object, string>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<string, AssetImporter> importers = new Dictionary<string, AssetImporter>();

        /// <summary>How often SaveAssets ran; the stand-in has nothing to write.</summary>
        internal static int saves;

        /// <summary>True for "Assets" and every folder made with CreateFolder.</summary>
        public static bool IsValidFolder(string path) => path != null && folders.ContainsKey(Normalize(path));

        /// <summary>
        /// Makes newFolderName inside parentFolder and returns its GUID. A taken name gets a number
        /// ("Res 1"), as in the editor. An unknown parent is an error: nothing is made and "" returned.
        /// </summary>
        public static string CreateFolder(string parentFolder, string newFolderName)
        {
            string parent = Normalize(parentFolder);
            if (!folders.ContainsKey(parent))
            {
                Debug.LogError($"Parent directory must exist before creating a folder: {parentFolder}");
                return "";
            }
            string path = parent + "/" + newFolderName;
            for (int n = 1; folders.ContainsKey(path) || assets.ContainsKey(path); n++)
                path = parent + "/" + newFolderName + " " + n;
            string guid = NewGuid();
            folders[path] = guid;
            return guid;
        }

        /// <summary>
        /// Stores asset as the main asset at path, replacing what was there. The folder must exist
        /// and the object must not be an asset yet.
        /// </summary>
        public static void CreateAsset(Object asset, string path)
        {
            if (asset == null)
                throw new ArgumentNullException(nameof(asset));
            string normalized = Normalize(path);
            if (!folders.ContainsKey(Folder(normalized)))
                throw new InvalidOperationException($"Creating asset at path {path} failed: the folder {Folder(normalized)} does not exist.");
            if (pathOf.TryGetValue(asset, out var existing))
                throw new InvalidOperationException($"Creating asset at path {path} failed: the object is already an asset at {existing}.");
            Remove(normalized);
            assets[normalized] = new List<Object> { asset };
            pathOf[asset] = normalized;
        }

        /// <summary>Stores objectToAdd as a sub-asset of the asset at assetPath; an error when there is no asset there or the object is already an asset.</summary>
        public static void AddObjectToAsset(Object objectToAdd, string assetPath)
        {
            string normalized = Normalize(assetPath);
            if (!assets.TryGetValue(normalized, out var list))
            {
                Debug.LogError($"AddObjectToAsset can't be called with a path that has no asset: {assetPath}");
                return;
            }
            if (pathOf.TryGetValue(objectToAdd, out var existing))
            {
                Debug.LogError($"Couldn't add object to asset file because '{objectToAdd.name}' is already an asset at '{existing}'.");
                return;
            }
            list.Add(objectToAdd);
            pathOf[objectToAdd] = normalized;
        }

        public static void SaveAssets() => saves++;

        /// <summary>The path of the asset the object is (or is a sub-asset of); "" for an object that is no asset.</summary>
        public static string GetAssetPath(Object assetObject) =>
            !ReferenceEquals(assetObject, null) && pathOf.TryGetValue(assetObject, out var path) ? path : "";

        /// <summary>The main asset first, then its sub-assets; empty when there is no asset at path.</summary>
        public static Object[] LoadAllAssetsAtPath(string assetPath) =>
            assetPath != null && assets.TryGetValue(Normalize(assetPath), out var list) ? list.ToArray() : Array.Empty<Object>();

        /// <summary>Re-imports the asset at path with its importer's settings; the stand-in's assets are already in memory.</summary>
        public static void ImportAsset(string path)
        {
            if (path == null || !assets.ContainsKey(Normalize(path)))
                Debug.LogWarning($"Asset at path {path} does not exist and cannot be imported.");
        }

        public static void Refresh()
        {
        }

        internal static Object MainAssetAt(string path) =>
            path != null && assets.TryGetValue(Normalize(path), out var list) ? list[0] : null;

        /// <summary>Empties the database back to the "Assets" folder alone; for the host's reset between runs.</summary>
        internal static void Reset()
        {
            folders.Clear();
            folders[Root] = NewGuid();
            assets.Clear();
            pathOf.Clear();
            importers.Clear();
            saves = 0;
        }

        private static void Remove(string path)
        {
            if (!assets.TryGetValue(path, out var list))
                return;
            foreach (var o in list)
                pathOf.Remove(o);
            assets.Remove(path);
            importers.Remove(path);
        }

        internal static string Normalize(string path) => path.Replace('\\', '/').TrimEnd('/');

        private static string Folder(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? "" : path.Substring(0, slash);
        }

        private static string NewGuid() => Guid.NewGuid().ToString("N");
    }

    public class AssetImporter : Object
    {
        internal string assetPath { get; private set; }

        /// <summary>
        /// The importer of the asset at path, the same instance on every call: a TextureImporter for a
        /// Texture2D. Null when there is no asset at path.
        /// </summary>
        public static AssetImporter GetAtPath(string path)
        {
            var asset = AssetDatabase.MainAssetAt(path);
            if (asset == null)
                return null;
            string key = AssetDatabase.Normalize(path);
            if (!AssetDatabase.importers.TryGetValue(key, out var importer))
            {
                importer = asset is Texture2D ? new TextureImporter() : new AssetImporter();
                importer.assetPath = key;
                importer.name = asset.name;
                AssetDatabase.importers[key] = importer;
            }
            return importer;
        }
    }

    public enum TextureImporterType
    {
        Default,
        NormalMap
    }

    public class TextureImporter : AssetImporter
    {
        public TextureImporterType textureType { get; set; } = TextureImporterType.Default;

        public bool isReadable { get; set; }
    }
}
