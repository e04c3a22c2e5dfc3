using UnityEngine;

namespace BelmeZa
{
    /// <summary>The Resources paths of the framework's own settings assets.</summary>
    public static class IglooPath
    {
        public const string SCREEN_MANAGER_LAYER = "Igloo/LayerSettings";
        public const string RDATA_CONFIG = "Igloo/RData"; // the RDataDictionary logs name the asset "RData.asset"

        public static T LoadResource<T>(string aPath) where T : Object
        {
            return Resources.Load<T>(aPath);
        }
    }
}
