using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// One resolution the atlases exist in: its name in the game's resolution enum (for example
    /// "HD") and the screen size its art was drawn for.
    /// </summary>
    [Serializable]
    public class ResolutionReference
    {
        public string m_ResolutionNameInEnum;
        public Vector2 m_ReferenceResolution;
    }

    /// <summary>
    /// Resources asset listing the resolutions in the order of the game's resolution enum; entry 0
    /// is the main reference, the one atlases are authored in.
    /// </summary>
    public class ResolutionSettings : ScriptableObject
    {
        public List<ResolutionReference> m_Resolutions = new List<ResolutionReference>();
    }

    /// <summary>
    /// Picks the atlas resolution for this screen: the smallest one whose reference still covers
    /// the screen's short side, else the largest. Without a settings asset there is one resolution,
    /// index 0 at ratio 1.
    /// </summary>
    public static class ResolutionManager
    {
        public const string RESOLUTION_SETTINGS = "Igloo/ResolutionSettings";

        private static ResolutionSettings s_Settings;
        private static int s_BestResolutionIndex;

        public static ResolutionReference MainResolutionReference
        {
            get { return Settings != null ? Settings.m_Resolutions[0] : null; }
        }

        public static ResolutionReference BestResolution
        {
            get { return Settings != null ? Settings.m_Resolutions[s_BestResolutionIndex] : null; }
        }

        /// <summary>
        /// Index of BestResolution in the enum, as atlases take it in GetEntry.
        /// </summary>
        public static int BestResolutionIndex
        {
            get { return Settings != null ? s_BestResolutionIndex : 0; }
        }

        /// <summary>
        /// Size of the best resolution against the main one: an SD atlas at half the HD size gives
        /// 0.5, so its sprites get half the pixels per unit and keep their world size.
        /// </summary>
        public static float CurrentResolutionRefRatio
        {
            get
            {
                if (Settings == null) return 1f;
                float main = ShortSide(MainResolutionReference.m_ReferenceResolution);
                return main > 0f ? ShortSide(BestResolution.m_ReferenceResolution) / main : 1f;
            }
        }

        /// <summary>
        /// Loaded on first use; a missing or empty asset is looked for again on the next call.
        /// </summary>
        private static ResolutionSettings Settings
        {
            get
            {
                if (s_Settings == null)
                {
                    ResolutionSettings settings = Resources.Load<ResolutionSettings>(RESOLUTION_SETTINGS);
                    if (settings == null || settings.m_Resolutions == null || settings.m_Resolutions.Count == 0) return null;
                    s_BestResolutionIndex = FindBestResolution(settings.m_Resolutions, Mathf.Min(Screen.width, Screen.height));
                    s_Settings = settings;
                }
                return s_Settings;
            }
        }

        private static int FindBestResolution(List<ResolutionReference> aResolutions, float aScreenShortSide)
        {
            int best = -1;
            int largest = 0;
            for (int i = 0; i < aResolutions.Count; i++)
            {
                float side = ShortSide(aResolutions[i].m_ReferenceResolution);
                if (side > ShortSide(aResolutions[largest].m_ReferenceResolution)) largest = i;
                if (side >= aScreenShortSide && (best < 0 || side < ShortSide(aResolutions[best].m_ReferenceResolution))) best = i;
            }
            return best >= 0 ? best : largest;
        }

        private static float ShortSide(Vector2 aSize)
        {
            return Mathf.Min(aSize.x, aSize.y);
        }
    }
}
