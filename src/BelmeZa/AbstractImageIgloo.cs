/*
 * The image draws one named sprite from an atlas. A new atlas loads its texture through a lazily
 * made SpriteDataController, while a new name or flip looks the sprite up in the loaded AtlasData
 * and asks the controller to build it. The controller gets Refresh and RefreshSprite as callbacks;
 * they resolve the name again and assign the built sprite. OnPopulateMesh lets ImageIglooUtils
 * rework the base mesh with the sprite data, texture and flips. Clearing the atlas or failing a
 * lookup clears the sprite but keeps its name.
 */
using BelmeZa.Extension.Dotnet;
using Type = System.Type;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BelmeZa
{
	public abstract class AbstractImageIgloo<T> : Image, IImageOverride 
	where T : class, IAtlasIgloo
	{
		/// <summary>
		/// One logger per closed generic type, created by the first Awake.
		/// </summary>
		private static InternalLogWrapper m_Logger;

		public bool m_FlipHorizontal;
		public bool m_FlipVertical;

		public string m_SpriteName;

		protected SpriteData m_SpriteData;
		protected SpriteDataController m_SpriteController;
		/// <summary>
		/// Per closed type, so each closed type replaces the texture once.
		/// </summary>
		static bool s_IsWhiteTextureSet;

		protected AbstractImageIgloo()
		{
		}


		public abstract T Atlas { get; protected set; }

		protected AtlasData AtlasData
		{
			get { return m_SpriteController.IsNotNullExt() ? m_SpriteController.AtlasData : null; }
		}

		protected Texture2D Texture
		{
			get { return m_SpriteController.IsNotNullExt() ? m_SpriteController.Texture : null; }
		}

		public IAtlasIgloo GetAtlas
		{
			get { return Atlas; }
		}

		#region Unity Callback
		protected override void Awake()
		{
			base.Awake();

			if (m_Logger == null)
			{
				m_Logger = global::Debug.GetInternalLogger(typeof(AbstractImageIgloo<T>));
			}
		}

		protected override void OnEnable()
		{
			if (!s_IsWhiteTextureSet)
			{
				// s_WhiteTexture is the static texture Graphic shares across all graphics. It is
				// set here, before base.OnEnable, to a 4×4 texture from ImageIglooUtils.
				s_WhiteTexture = ImageIglooUtils.CreateInvisibleTexture(4, 4);
				s_IsWhiteTextureSet = true;
			}

			base.OnEnable();

			OnAtlasChanged();
		}

		public void SetAtlas(IAtlasIgloo aAtlas)
		{
			// Compared by reference through object. A non-T atlas becomes null through the as cast
			// and clears the sprite, as if no atlas were given. The cached sprite data belongs to
			// the old atlas, so it is dropped.
			if ((object)aAtlas == (object)Atlas)
			{
				return;
			}

			Atlas = aAtlas as T;
			m_SpriteData = null;

			OnAtlasChanged();
		}

		private void ClearSprite()
		{
			if (sprite.IsNotNullExt())
			{
				if (m_SpriteController.IsNotNullExt())
				{
					m_SpriteController.ReleaseSprite();
				}
				sprite = null;
			}
			// The name is kept, so a later Refresh shows the sprite again once an atlas holding it
			// is loaded.
			m_SpriteData = null;
		}

		private void OnAtlasChanged()
		{
			if (Atlas.IsNullExt())
			{
				// Clears the sprite and marks everything dirty so the mesh is rebuilt without it,
				// then frees the texture.
				ClearSprite();
				SetAllDirty();

				if (m_SpriteController.IsNotNullExt())
				{
					m_SpriteController.ReleaseAtlasTexture();
				}
				return;
			}
			
			LoadAtlasTexture();
		}

		private void OnSpriteChanged()
		{
			// Before atlas data is loaded, the name is only stored, and a later Refresh applies
			// it.
			if (AtlasData.IsNotNullExt())
			{
				m_SpriteData = AtlasData.FindSpriteData(m_SpriteName);
				if (m_SpriteData.IsNullExt())
				{
					ClearSprite();
					return;
				}
				LoadSprite(m_SpriteData);
			}
		}

		protected override void OnPopulateMesh(VertexHelper aVertexHelper)
		{
			base.OnPopulateMesh(aVertexHelper);
			// The base mesh is built first, then reworked with the current sprite data, which may
			// be null.
			ImageIglooUtils.PopulateMesh(aVertexHelper, m_SpriteData, Texture, m_FlipHorizontal, m_FlipVertical);
		}

		#endregion Unity Callback

		public virtual void Refresh()
		{
			// Both must be loaded, otherwise the current sprite stays.
			if (AtlasData.IsNullExt() || Texture.IsNullExt())
			{
				return;
			}

			// An empty name clears the sprite and marks everything dirty. An unknown name clears
			// it and logs only at debug level.
			if (string.IsNullOrEmpty(SpriteName))
			{
				ClearSprite();
				SetAllDirty();
				return;
			}

			m_SpriteData = AtlasData.FindSpriteData(SpriteName);
			if (m_SpriteData.IsNullExt())
			{
				m_Logger.Debug(string.Format("{0}::Refresh -- Couldn't load spritedata for sprite {1}", GetType(), SpriteName));
				ClearSprite();
				return;
			}

			LoadSprite(m_SpriteData);
		}

		protected virtual void RefreshSprite(Sprite aSprite)
		{
			if (this.IsDestroyed())
				return;
			
			sprite = aSprite;
		}

		public void ChangeAtlasAndSprite(T aAtlas, string aSpriteName)
		{
			// SetAtlas drops m_SpriteData and reloads first, and ChangeSprite then looks the name
			// up in whatever AtlasData is loaded at that moment.
			SetAtlas(aAtlas);
			ChangeSprite(aSpriteName);
		}

		public void ChangeSprite(string aSpriteName)
		{
			// Unlike the SpriteName setter, this reapplies even when the name is unchanged.
			m_SpriteName = aSpriteName;
			
			OnSpriteChanged();
		}

		public void Flip(bool aHorizontal, bool aVertial)
		{
			if (m_FlipHorizontal == aHorizontal &&
				m_FlipVertical == aVertial)
			{
				return;
			}

			m_FlipHorizontal = aHorizontal;
			m_FlipVertical = aVertial;

			// The sprite is rebuilt because the flips are passed to the controller when the sprite
			// is built.
			OnSpriteChanged();
		}
		protected override void OnDestroy()
		{
			base.StopAllCoroutines();
			ReleaseControllers();
			base.OnDestroy();
		}

		protected virtual void ReleaseControllers()
		{
			// Released only while playing, so destroys outside play mode keep the controller.
			if (Application.isPlaying && m_SpriteController.IsNotNullExt())
			{
				m_SpriteController.Release();
				m_SpriteController = null;
			}
		}

		private SpriteDataController GetSpriteController()
		{
			if (m_SpriteController.IsNullExt())
			{
				m_SpriteController = new SpriteDataController(Refresh, RefreshSprite);
			}

			return m_SpriteController;
		}

		protected void LoadAtlasTexture()
		{
			if (!GetSpriteController().LoadTexture(Atlas))
			{
				m_Logger.ErrorFormat("Unable to load atlas texture, see previous error logs.");
			}
		}

		protected void LoadSprite(SpriteData aSpriteData)
		{
			// Pixels per unit scales with resolution; for example, 100 at a ratio of 2 gives 200.
			GetSpriteController().LoadSprite(aSpriteData, Texture, AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, m_FlipHorizontal, m_FlipVertical);
		}

		#region Properties

		/// <summary>
		/// Reference to the sprite loaded from the atlas
		/// </summary>
		public Sprite Sprite
		{ 
			get															
			{ 
				return sprite;											
			}															
			set															
			{
				sprite = value;											
			}
		}

		/// <summary>
		/// Name of the sprite in the selection state Normal. 
		/// Changing this property will update the **Image.sprite** property to reflect the sprite constained in the atlas
		/// </summary>
		public string SpriteName 
		{ 
			get 
			{ 
				return m_SpriteName; 
			} 
			set
			{
				if (m_SpriteName != value) 
				{
				    ChangeSprite(value);
				}
			}
		}

		public bool FlipVertical
		{
			get 
			{ 
				return m_FlipVertical; 
			}
			set
			{
				if(m_FlipVertical != value)
				{
					m_FlipVertical = value;
					
					OnSpriteChanged();
				}
			}
		}

		public bool FlipHorizontal
		{
			get 
			{ 
				return m_FlipHorizontal; 
			}
			set
			{
				if(m_FlipHorizontal != value)
				{
					m_FlipHorizontal = value;
					
					OnSpriteChanged();
				}
			}
		}
		#endregion Properties
	}
}
