/*
 * Asset holding per-quality values: a shader LOD, an RData suffix and the name of a Unity quality
 * level, resolved lazily to its index.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    [Serializable]
    public class QualitySettings : ScriptableObject
    {
        public int m_ShaderLOD = 100;
        public string m_RDataSuffix = string.Empty;
        public string m_UnityQualitySettings = "Good";

        private int m_CachedUnityQualitySettings = -1;

        public int GetUnityQualitySettings()
        {
            // -1 means unresolved; a name missing from UnityEngine.QualitySettings.names keeps it
            // -1, so the scan repeats on each call and -1 is returned.
            if (m_CachedUnityQualitySettings == -1)
            {
                for (int l_Loop = 0; l_Loop < UnityEngine.QualitySettings.names.Length; ++l_Loop)
                {
                    if (UnityEngine.QualitySettings.names[l_Loop].CompareTo(m_UnityQualitySettings) == 0)
                    {
                        m_CachedUnityQualitySettings = l_Loop;
                        break;
                    }
                }
            }

            return m_CachedUnityQualitySettings;
        }
    }
}
