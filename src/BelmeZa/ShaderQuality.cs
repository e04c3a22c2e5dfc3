/*
 * Applies the current quality's shader LOD to this object's renderer material at start, then again
 * on each QualityManager quality change until destroyed.
 */
using UnityEngine;

namespace BelmeZa
{
    class ShaderQuality : UnityBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // Applied once directly because subscribing alone would leave the shader unchanged
            // until the next change.
            QualityManager_OnQualityChange(QualityManager.Instance.CurrentQuality, QualityManager.Instance.m_QualitySettings[QualityManager.Instance.CurrentQuality]);
            QualityManager.OnQualityChange += QualityManager_OnQualityChange;
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            QualityManager.OnQualityChange -= QualityManager_OnQualityChange;
        }

        void QualityManager_OnQualityChange(int a_NewQuality, QualitySettings a_NewQualitySettings)
        {
            GetComponent<Renderer>().material.shader.maximumLOD = a_NewQualitySettings.m_ShaderLOD;
        }
    }
}
