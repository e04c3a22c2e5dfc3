using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Where the bundles are served and which of them this build takes. The config file is
    /// m_AssetsBundleRoot + m_AssetsBundleName; each bundle is fetched from "V{version}/{path}" next
    /// to the root's parent folder.
    /// </summary>
    public class AssetBundleSettings : ScriptableObject
    {
        /// <summary>Server folder of the config, ending with "/", e.g. "http://localhost:8080/bundles/current/".</summary>
        public string m_AssetsBundleRoot = string.Empty;

        /// <summary>File name of the config under m_AssetsBundleRoot.</summary>
        public string m_AssetsBundleName = string.Empty;

        /// <summary>Regex patterns of the bundle keys to take; empty takes every bundle.</summary>
        public List<string> m_IncludedAssetbundles = new List<string>();

        /// <summary>Version of this build, compared with the config's minimum app version.</summary>
        public int mAppVersion = 0;
    }
}
