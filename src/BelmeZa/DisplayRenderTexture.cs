/*
 * Shows a camera's render texture on a RawImage and crops it, through uvRect, to the part that
 * lies behind the image on screen. Each Updated event from the RenderTextureFitScreen on
 * m_CameraTexture recomputes the crop at once and marks it dirty for another pass in LateUpdate.
 * On iPhone the crop is instead recomputed every frame.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    [RequireComponent(typeof(RawImage))]
    public class DisplayRenderTexture : UnityBehaviour
    {
        public Camera m_CameraTexture;
        public Camera m_RenderCamera;
        private RawImage m_Image;
        private bool m_ImageDirty;

        void Awake()
        {
            m_Image = GetComponent<RawImage>();
        }

        void OnEnable()
        {
            RenderTextureFitScreen lrenderTextureCpnt = m_CameraTexture.gameObject.GetComponent<RenderTextureFitScreen>();
            if (lrenderTextureCpnt != null)
            {
                lrenderTextureCpnt.Updated += OnUpdateImageRect;
            }
            else
            {
                Debug.LogWarning(string.Format("in DisplayRenderTexture the Camera Texture doesn't embed a RenderTextureFitScreen component !!"));
            }
        }

        void OnDisable()
        {
            // Unlike OnEnable, this step allows an unassigned or destroyed camera, because Unity's
            // null comparison also treats destroyed objects as null.
            RenderTextureFitScreen lrenderTextureCpnt = m_CameraTexture == null ? null : m_CameraTexture.gameObject.GetComponent<RenderTextureFitScreen>();
            if (lrenderTextureCpnt != null)
            {
                lrenderTextureCpnt.Updated -= OnUpdateImageRect;
            }
        }

        protected void OnUpdateImageRect()
        {
            m_ImageDirty = true;
            UpdateImageRect();
        }

        protected void UpdateImageRect()
        {
            if (m_Image != null && m_CameraTexture != null && m_CameraTexture.targetTexture != null && m_RenderCamera != null)
            {
                m_Image.texture = m_CameraTexture.targetTexture;

                Vector3[] lCorners = new Vector3[4];
                m_Image.rectTransform.GetWorldCorners(lCorners);

                Vector2 lBottomLeft = RectTransformUtility.WorldToScreenPoint(m_RenderCamera, lCorners[0]);
                Vector2 lTopRight = RectTransformUtility.WorldToScreenPoint(m_RenderCamera, lCorners[2]);
                float lCameraTextureWidth, lCameraTextureHeight, lScaleX, lScaleY;

                lCameraTextureWidth = m_CameraTexture.rect.width;
                lCameraTextureHeight = m_CameraTexture.rect.height;
                // camera.rect is the normalized viewport that RenderTextureFitScreen sets to
                // screen size over texture size, so these scales equal the texture size in pixels:
                // a 1280x720 screen with a 2048x1024 texture gives a rect width of 0.625 and
                // lScaleX = 1280 / 0.625 = 2048.
                lScaleX = Screen.width / lCameraTextureWidth;
                lScaleY = Screen.height / lCameraTextureHeight;

                // Screen pixels divided by texture pixels give UVs, because the camera renders the
                // screen 1:1 into the texture's lower-left corner; with the example above, a
                // full-screen image gets uvRect (0, 0, 0.625, 0.703).
                m_Image.uvRect = new Rect(lBottomLeft.x / lScaleX, lBottomLeft.y / lScaleY, (lTopRight.x - lBottomLeft.x) / lScaleX, (lTopRight.y - lBottomLeft.y) / lScaleY);
            }
        }

        protected void LateUpdate()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                UpdateImageRect();
            }
            else
            {
                if (m_ImageDirty)
                {
                    m_ImageDirty = false;
                    UpdateImageRect();
                }
            }
        }
    }
}
