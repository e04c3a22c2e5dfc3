// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Asset bundles: a bundle is the file a WWW fetched; the assets it holds are the objects the start registers
// for that file name with AssetBundle.Register (nothing is unpacked from the bytes).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        private static readonly Dictionary<string, Dictionary<string, Object>> s_Contents =
            new Dictionary<string, Dictionary<string, Object>>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, Object> m_Assets;
        private bool m_Unloaded;

        private AssetBundle(string fileName)
        {
            name = fileName;
            s_Contents.TryGetValue(fileName, out m_Assets);
        }

        /// <summary>Makes the asset part of every bundle whose file is named bundleFileName (e.g. "ui_menu.assetbundle").</summary>
        public static void Register(string bundleFileName, string assetName, Object asset)
        {
            Dictionary<string, Object> assets;
            if (!s_Contents.TryGetValue(bundleFileName, out assets))
                s_Contents[bundleFileName] = assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            assets[assetName] = asset;
        }

        internal static AssetBundle FromUrl(string url)
        {
            string path = url;
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            return new AssetBundle(Path.GetFileName(path.Replace('\\', '/')));
        }

        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
        public Object LoadAsset(string assetName, Type type)
        {
            Object asset;
            if (m_Unloaded || m_Assets == null || !m_Assets.TryGetValue(assetName, out asset) || !asset) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        public bool Contains(string assetName) { return m_Assets != null && m_Assets.ContainsKey(assetName); }

        /// <summary>Closes the bundle; the assets already taken from it stay usable.</summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; }
    }

    public partial class WWW
    {
        private AssetBundle m_AssetBundle;

        /// <summary>The bundle of the fetched file, once it arrived without error.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || !string.IsNullOrEmpty(error)) return null;
                return m_AssetBundle ?? (m_AssetBundle = AssetBundle.FromUrl(url));
            }
        }

        /// <summary>There is no download cache in the stand-in: the file is fetched each time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }
}
