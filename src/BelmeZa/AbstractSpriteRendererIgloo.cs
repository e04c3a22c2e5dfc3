/*
 * Shows one named sprite from an atlas on the SpriteRenderer of the same GameObject, in edit mode
 * as well as in play. Awake puts a shared invisible placeholder in place. OnEnable and SetAtlas
 * load the atlas texture through a SpriteDataController that is created on first use. ChangeSprite
 * or Refresh then look the stored name up in the atlas data and hand the match to that controller.
 * The controller is given Refresh and RefreshSprite, and RefreshSprite sets both the Sprite
 * property and the renderer's sprite. Subclasses decide where the atlas is stored through the
 * abstract Atlas property.
 */
using BelmeZa.Extension.Dotnet;
using BelmeZa.Extension.Unity;
using UnityEngine;

namespace BelmeZa
{
    [RequireComponent(typeof(SpriteRenderer))]
    [ExecuteInEditMode()]
    public abstract class AbstractSpriteRendererIgloo<T> : UnityBehaviour, IImageOverride where T : class, IAtlasIgloo
    {

        /// <summary>
        /// Static fields of a generic class are separate for each T, so this logger is created once
        /// per closed type, by the first Awake.
        /// </summary>
        private static InternalLogWrapper m_Logger;
        /// <summary>
        /// Backing field for InvisibleSprite, shared by every instance with the same T.
        /// </summary>
        private static Sprite m_InvisibleSprite;

        /// <summary>
        /// This name stays set even when the atlas has no match, so it can be resolved again later.
        /// </summary>
        public string m_SpriteName;
        /// <summary>
        /// Overwritten from m_Alignment on each LoadSprite, except for alignments the switch does
        /// not list.
        /// </summary>
        public Vector2 m_Pivot;
        public SpriteAlignment m_Alignment;

        /// <summary>
        /// Result of the last name lookup; it is null when the placeholder is shown or after the
        /// atlas changes.
        /// </summary>
        protected SpriteData m_SpriteData;
        /// <summary>
        /// Created by GetSpriteController and dropped in ReleaseControllers outside the editor;
        /// AtlasData and Texture read through it and give null while it is unset.
        /// </summary>
        private SpriteDataController m_SpriteController;

        public abstract T Atlas {
            get;
            protected set;
        }

        protected AbstractSpriteRendererIgloo()
        {
        }

        private AtlasData AtlasData
        {
            get
            {
                return m_SpriteController.IsNotNullExt() ? m_SpriteController.AtlasData : null;
            }
        }
        private Texture2D Texture
        {
            get
            {
                return m_SpriteController.IsNotNullExt() ? m_SpriteController.Texture : null;
            }
        }

        #region MonoBehaviour
        void Awake()
        {
            // Only the first instance of this T to wake creates the logger.
            if (m_Logger == null) {
                m_Logger = Debug.GetInternalLogger(typeof(AbstractSpriteRendererIgloo<T>));
            }
            // The renderer holds the placeholder until a real sprite is loaded.
            RefreshSprite(InvisibleSprite);
        }

        void OnEnable()
        {
            // Each enable reloads the atlas texture, or clears the sprite when no atlas is set.
            OnAtlasChanged();
        }
        #endregion

        #region Private
        private void OnAtlasChanged()
        {
            // With no atlas, the sprite goes back to the placeholder and the controller lets go of
            // its texture, but the controller itself is kept for reuse.
            if (Atlas.IsNullExt()) {
                ClearSprite();
                if (m_SpriteController.IsNotNullExt()) {
                    m_SpriteController.ReleaseAtlasTexture();
                }
                return;
            }
            LoadAtlasTexture();
        }

        private void OnSpriteChanged()
        {
            // Without atlas data, the new name is only stored and nothing is looked up.
            if (this.AtlasData.IsNotNullExt()) {
                m_SpriteData = this.AtlasData.FindSpriteData(m_SpriteName);
                if (m_SpriteData.IsNullExt()) {
                    ClearSprite();
                    return;
                }
                LoadSprite(m_SpriteData);
            }
        }

        private void ClearSprite()
        {
            // Nothing is released when the placeholder or nothing is already shown, so clearing
            // twice releases once.
            if (Sprite.IsNotNullExt() && Sprite != InvisibleSprite) {
                if(m_SpriteController.IsNotNullExt()) {
                    m_SpriteController.ReleaseSprite();
                }
                RefreshSprite(InvisibleSprite);
            }
            // The name is kept, so the sprite shows again once an atlas holding it is loaded.
            m_SpriteData = null;
        }
        #endregion

        #region Controllers
        protected void OnDestroy()
        {
            // Pending coroutines stop before the controller is released.
            StopAllCoroutines();

            ReleaseControllers();

            base.OnDestroy();
        }

        protected virtual void ReleaseControllers()
        {
            // In the editor the controller is kept; elsewhere it is released and dropped, so
            // GetSpriteController would build a new one.
            if (!Application.isEditor && m_SpriteController.IsNotNullExt()) {
                m_SpriteController.Release();
                m_SpriteController = null;
            }
        }
        #endregion



        #region Textures
        protected void LoadAtlasTexture()
        {
            // A false result only logs; the sprite currently shown is left in place.
            if (!GetSpriteController().LoadTexture(Atlas)) {
                m_Logger.ErrorFormat("Unable to load atlas texture, see previous error logs.");
            }
        }
        #endregion

        #region Sprite
        protected void LoadSprite(SpriteData aSpriteData)
        {
            // For listed alignments, the pivot set in the inspector is replaced before the sprite
            // is built.
            CalculatePivotFromAlignment(m_Alignment, ref m_Pivot);
            // Pixels per unit scale with the resolution ratio: m_PixelUnits of 100 at a ratio of
            // 0.5 gives 50.
            GetSpriteController().LoadSprite(aSpriteData, Texture, this.AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, m_Pivot);
        }

        private void CalculatePivotFromAlignment(SpriteAlignment aAlignment, ref Vector2 aPivot)
        {
            // Values run from (0,0) at bottom-left to (1,1) at top-right; an alignment not listed,
            // such as Custom, leaves aPivot unchanged.
            switch (aAlignment) {
                case SpriteAlignment.Center:
                    aPivot.Set(0.5f, 0.5f);
                    break;
                case SpriteAlignment.TopLeft:
                    aPivot.Set(0.0f, 1.0f);
                    break;
                case SpriteAlignment.TopCenter:
                    aPivot.Set(0.5f, 1.0f);
                    break;
                case SpriteAlignment.TopRight:
                    aPivot.Set(1.0f, 1.0f);
                    break;
                case SpriteAlignment.LeftCenter:
                    aPivot.Set(0.0f, 0.5f);
                    break;
                case SpriteAlignment.RightCenter:
                    aPivot.Set(1.0f, 0.5f);
                    break;
                case SpriteAlignment.BottomLeft:
                    aPivot.Set(0.0f, 0.0f);
                    break;
                case SpriteAlignment.BottomRight:
                    aPivot.Set(1.0f, 0.0f);
                    break;
                case SpriteAlignment.BottomCenter:
                    aPivot.Set(0.5f, 0.0f);
                    break;
            }
        }

        private void RefreshSprite(Sprite aSprite)
        {
            if (this.IsDestroyedExt()) {
                return;
            }
            this.Sprite = aSprite;
            // Sprite is stored even if the renderer is missing, so the comparison in ClearSprite
            // still sees the current value.
            SpriteRenderer img = GetComponent<SpriteRenderer>();
            if (img.IsNullExt()) {
                return;
            }
            img.sprite = aSprite;
        }
        #endregion


        #region IImage
        public Sprite Sprite { get; set; }
        public string SpriteName
        {
            get
            {
                return m_SpriteName;
            }
            set
            {
                // Assigning the current name does nothing, while ChangeSprite called directly
                // always looks the name up again.
                if (m_SpriteName != value) {
                    ChangeSprite(value);
                }
            }
        }
        public bool FlipVertical { get; set; }
        public bool FlipHorizontal { get; set; }

        private SpriteDataController GetSpriteController()
        {
            if (m_SpriteController.IsNullExt()) {
                // The controller receives Refresh and RefreshSprite as its two callbacks.
                m_SpriteController = new SpriteDataController(Refresh, RefreshSprite);
            }
            return m_SpriteController;
        }

        public void ChangeSprite(string aSpriteName)
        {
            m_SpriteName = aSpriteName;
            OnSpriteChanged();
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // Setting the same atlas again keeps the loaded texture and sprite.
            if (aAtlas == Atlas) {
                return;
            }
            // A value that is not a T becomes null here, which then clears the sprite just as
            // having no atlas does.
            Atlas = aAtlas as T;
            // The old lookup belongs to the previous atlas, so it is dropped before the new
            // texture loads.
            m_SpriteData = null;
            OnAtlasChanged();
        }

        public virtual void Refresh()
        {
            // Does nothing until both atlas data and a texture are available.
            if (this.AtlasData.IsNullExt() || Texture.IsNullExt()) {
                return;
            }
            // An empty name clears to the placeholder instead of searching.
            if (string.IsNullOrEmpty(SpriteName)) {
                ClearSprite();
                return;
            }
            m_SpriteData = this.AtlasData.FindSpriteData(SpriteName);
            if (m_SpriteData.IsNullExt()) {
                // A name missing from the atlas is logged at debug level and shows the
                // placeholder; the name itself is kept.
                m_Logger.Debug(string.Format("{0}::Refresh -- Couldn't load spritedata for sprite {1}", GetType(), SpriteName));
                ClearSprite();
                return;
            }
            LoadSprite(m_SpriteData);
        }
        #endregion

        #region Static
        private static Sprite InvisibleSprite
        {
            get
            {
                if (m_InvisibleSprite.IsNullExt()) {
                    // Made once per T as a 4 by 4 sprite and not released by this class.
                    m_InvisibleSprite = ImageIglooUtils.CreateInvisibleSprite(4, 4);
                }
                return m_InvisibleSprite;
            }
        }
        #endregion

        /// <summary>
        /// Read-only view of Atlas typed as IAtlasIgloo.
        /// </summary>
        public IAtlasIgloo GetAtlas
        {
            get
            {
                return Atlas;
            }
        }
    }
}
