using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Holds the game's quality tiers and the current one. Choosing a tier applies the engine
    /// preset named by the tier and tells the listeners (MeshQuality, ShaderQuality) the new tier.
    /// </summary>
    public class QualityManager : MonoSingleton<QualityManager>
    {
        /// <summary>The tiers, indexed by quality number.</summary>
        public QualitySettings[] m_QualitySettings = new QualitySettings[0];

        [SerializeField]
        private int m_CurrentQuality = 0;

        /// <summary>Raised with the new quality number and its tier after the tier changed.</summary>
        public static event Action<int, QualitySettings> OnQualityChange;

        private InternalLogWrapper m_Log;

        private InternalLogWrapper Log
        {
            get { return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(QualityManager)))); }
        }

        /// <summary>
        /// The current quality number. Setting a number with no tier is refused and logged; setting
        /// the current one again applies it and notifies again.
        /// </summary>
        public int CurrentQuality
        {
            get { return m_CurrentQuality; }
            set
            {
                if (m_QualitySettings == null || value < 0 || value >= m_QualitySettings.Length || m_QualitySettings[value] == null)
                {
                    Log.ErrorFormat("QualityManager - there is no quality tier {0}", value);
                    return;
                }

                m_CurrentQuality = value;
                ApplyUnityQuality();

                if (OnQualityChange != null)
                {
                    OnQualityChange(m_CurrentQuality, m_QualitySettings[m_CurrentQuality]);
                }
            }
        }

        /// <summary>The tiers may be set after the component is added, so the first apply waits for Start.</summary>
        protected void Start()
        {
            if (m_QualitySettings != null && m_CurrentQuality >= 0 && m_CurrentQuality < m_QualitySettings.Length && m_QualitySettings[m_CurrentQuality] != null)
            {
                ApplyUnityQuality();
            }
        }

        /// <summary>A tier naming no engine preset leaves the engine's level as it is.</summary>
        private void ApplyUnityQuality()
        {
            int lUnityLevel = m_QualitySettings[m_CurrentQuality].GetUnityQualitySettings();
            if (lUnityLevel != -1)
            {
                UnityEngine.QualitySettings.SetQualityLevel(lUnityLevel, true);
            }
            else
            {
                Log.WarnFormat("QualityManager - no engine quality preset is named '{0}'", m_QualitySettings[m_CurrentQuality].m_UnityQualitySettings);
            }
        }
    }
}
