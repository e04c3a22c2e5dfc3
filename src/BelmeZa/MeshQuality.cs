/*
 * Keeps one instantiated copy of an RData's loaded object as a child of this transform, reloading
 * it at start, on SetMesh and on every QualityManager quality change (the last two dispose the old
 * RData first). A coroutine waits on Load and hands target to Data_OnMeshLoaded, which swaps the
 * child only when the loaded object's name differs.
 */
using System;
using System.Collections;
using UnityEngine;
using BelmeZa.Extension.Unity;

namespace BelmeZa
{
    class MeshQuality : UnityBehaviour
    {
        public RData m_BaseMesh;
        Transform m_CurrentMesh = null;

        // Use this for initialization
        void Start()
        {
            QualityManager.OnQualityChange += QualityManager_OnQualityChange;
            this.StartCoroutineAdvanced(UpdateMesh());
        }

        IEnumerator UpdateMesh()
        {
            yield return m_BaseMesh.Load();
            Data_OnMeshLoaded(m_BaseMesh.target);
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            m_BaseMesh.Dispose();
            QualityManager.OnQualityChange -= QualityManager_OnQualityChange;
        }

        public void SetMesh(RData a_NewMesh)
        {
            m_BaseMesh.Dispose();
            m_BaseMesh = a_NewMesh;
            this.StartCoroutineAdvanced(UpdateMesh());
        }

        void QualityManager_OnQualityChange(int a_NewQuality, QualitySettings a_NewQualitySettings)
        {
            m_BaseMesh.Dispose();
            this.StartCoroutineAdvanced(UpdateMesh());
        }

        void Data_OnMeshLoaded(UnityEngine.Object a_MeshObject)
        {
            if (a_MeshObject == null)
            {
                Debug.LogWarning("Unable to load the RData : " + m_BaseMesh, gameObject);
                return;
            }

            // Reuses the existing child when the names match, so a reload that yields a same-named
            // object leaves the instance untouched.
            if (m_CurrentMesh == null || m_CurrentMesh.name.CompareTo(a_MeshObject.name) != 0)
            {
                if (m_CurrentMesh != null)
                    UnityEngine.Object.Destroy(m_CurrentMesh.gameObject);

                m_CurrentMesh = (UnityEngine.Object.Instantiate(a_MeshObject) as GameObject).transform;
                // Captures the new instance's world pose before reparenting, then reapplies it as
                // local values so the child sits relative to this transform as the prefab sat in
                // world space.
                Vector3 l_Position = m_CurrentMesh.position;
                Vector3 l_LossyScale = m_CurrentMesh.lossyScale;
                Quaternion l_Rotation = m_CurrentMesh.rotation;
                m_CurrentMesh.name = a_MeshObject.name;
                m_CurrentMesh.ChangeParentExt(transform, true);
                m_CurrentMesh.localPosition = l_Position;
                m_CurrentMesh.localScale = l_LossyScale;
                m_CurrentMesh.localRotation = l_Rotation;
            }
        }
    }
}
