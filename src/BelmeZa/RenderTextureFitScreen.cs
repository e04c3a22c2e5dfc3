/*
 * Renders a camera into a power-of-two render texture sized from the screen, and shrinks the
 * camera viewport to the screen-sized lower-left part of that texture. Each LateUpdate compares
 * the screen size with the last size seen. On a change it rebuilds the texture if its size
 * differs, resets Camera.rect and raises Updated, so that listeners such as DisplayRenderTexture
 * can recrop their view.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    [RequireComponent(typeof(Camera))]
    public class RenderTextureFitScreen : UnityBehaviour
    {
        public RenderTexture m_CamRenderTexture;

        public event Action Updated;

        private Camera m_CameraCpnt;
        private int m_ScreenWidth, m_ScreenHeight;

        void Awake()
        {
            m_CameraCpnt = GetComponent<Camera>();
            if (!m_CamRenderTexture)
            {
                UnityEngine.Debug.LogWarning("No render texture on Camera" + gameObject);
            }

            m_CameraCpnt.targetTexture = m_CamRenderTexture;
            // Zero sizes make the first LateUpdate that has a target texture count as a screen
            // change, so the texture and viewport are fitted at startup.
            m_ScreenWidth = 0;
            m_ScreenHeight = 0;

        }

        protected void UpdateViewPortRect()
        {

            if (m_CameraCpnt.targetTexture)
            {
                if (Screen.width != m_ScreenWidth || m_ScreenHeight != Screen.height)
                {
                    //On recalcule les tailles
                    m_ScreenWidth = Screen.width;
                    m_ScreenHeight = Screen.height;
                    UpdateRenderTextureSize();

                    int lWidth = m_CameraCpnt.targetTexture.width;
                    int lHeight = m_CameraCpnt.targetTexture.height;
                    // The viewport fraction is screen size over texture size, for example 1280 /
                    // 2048 = 0.625 wide; the texture size is read after any rebuild.
                    m_CameraCpnt.rect = new Rect(0, 0, (float)Screen.width / (float)lWidth, (float)Screen.height / (float)lHeight);
                    OnUpdated();
                }
            }
        }

        private void UpdateRenderTextureSize()
        {
            float lRenderTextureWidth = Mathf.NextPowerOfTwo(m_ScreenWidth);
            float lRenderTextureHeight = Mathf.NextPowerOfTwo(m_ScreenHeight);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iPhone the texture is square at the larger power of two, so 1280x720 gives
                // 2048x2048 instead of 2048x1024.
                float lValue = Mathf.Max(lRenderTextureWidth, lRenderTextureHeight);
                lRenderTextureWidth = lRenderTextureHeight = lValue;
            }
            if (m_CameraCpnt.targetTexture != null)
            {
                if (m_CameraCpnt.targetTexture.width != lRenderTextureWidth || m_CameraCpnt.targetTexture.height != lRenderTextureHeight)
                {
                    //On recalcule la render texture

                    //On garde les paramètres de l'ancienne rt
                    var lRenderTextureFormatOld = m_CameraCpnt.targetTexture.format;
                    var lRenderTextureAntiAliasingOld = m_CameraCpnt.targetTexture.antiAliasing;

                    // The old texture is released and then replaced. m_CamRenderTexture still
                    // refers to it; only targetTexture points to the new texture, which has a
                    // 24-bit depth buffer and the old texture's format and anti-aliasing.
                    m_CameraCpnt.targetTexture.Release();
                    m_CameraCpnt.targetTexture = new RenderTexture((int)(lRenderTextureWidth), (int)(lRenderTextureHeight), 24);
                    m_CameraCpnt.targetTexture.name = "RunTimeRT";

                    //On restaure les paramètres de l'ancienne rt
                    m_CameraCpnt.targetTexture.format = lRenderTextureFormatOld;
                    m_CameraCpnt.targetTexture.antiAliasing = lRenderTextureAntiAliasingOld;
                }
            }
        }

        void LateUpdate()
        {
            UpdateViewPortRect();
        }

        virtual protected void OnUpdated()
        {
            if (Updated != null)
            {
                Updated();
            }
        }
    }
}
