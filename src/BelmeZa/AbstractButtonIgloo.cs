/*
 * The button keeps a SpriteDataController, made on first need, that loads the atlas texture when
 * the button is enabled or given a new atlas. It rebuilds the highlighted, pressed and disabled
 * sprites from the three names through the Refresh and RefreshSpriteState callbacks. Transitions
 * are applied by this class itself, switching on m_TransitionOverride. Each transition, enable,
 * disable and Refresh raises StateUpdated with the state as an int, for linked components to
 * follow.
 */
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Type = System.Type;
using System;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// Button whose highlight, pressed and disabled sprites are looked up by name in an atlas, and
	/// whose transition mode is kept in m_TransitionOverride so that SpriteSwapAndColor, which the base
	/// Transition enum lacks, can be used.
	/// </summary>
	public abstract class AbstractButtonIgloo<T> : Button, ISelectable, ISpriteSelectableOverride, ISpriteSwapOverride, ISerializationCallbackReceiver
	where T : UnityEngine.Object, IAtlasIgloo
	{
		/// <summary>
		/// Static in a generic class, so there is one logger per closed type, created by the first
		/// Awake of that type.
		/// </summary>
		private static InternalLogWrapper m_Logger;

		/// <summary>
		/// Looked up with AtlasData.FindSpriteData whenever the sprite state is rebuilt; setting
		/// them through the properties rebuilds at once.
		/// </summary>
		public string m_HighlightSpriteName;
		public string m_PressedSpriteName;
		public string m_DisabledSpriteName;

        [SerializeField]
		protected UGUITransitionState m_TransitionOverride = UGUITransitionState.ColorTint;
        [SerializeField]
		protected bool m_TransitionOverridden = false;

		/// <summary>
		/// Created lazily by GetSpriteController, and released on destroy only outside the editor.
		/// </summary>
		private SpriteDataController m_SpriteController;

		protected AllalorEvent<int, bool> m_StateUpdated;

		public abstract T Atlas { get; protected set; }

		protected override void Awake()
		{
			base.Awake();

			if (m_Logger == null)
			{
				m_Logger = global::Debug.GetInternalLogger(typeof(AbstractButtonIgloo<T>));
			}
		}

		protected AtlasData AtlasData
		{
			get { return m_SpriteController.IsNotNullExt() ? m_SpriteController.AtlasData : null; }
		}

		protected UnityEngine.Texture2D Texture
		{
			get { return m_SpriteController.IsNotNullExt() ? m_SpriteController.Texture : null; }
		}

		void ISpriteSelectableOverride.ClearStateUpdate()
		{
			m_StateUpdated.Clear();
		}

		public void SetAtlas(IAtlasIgloo aAtlas)
		{
			// The argument must be a T or null, otherwise the cast throws. The same atlas returns
			// early, so nothing is reloaded.
			if ((T)aAtlas == Atlas)
			{
				return;
			}

			Atlas = (T)aAtlas;

			OnAtlasChanged();
		}

		/// <summary>
		/// Override the Transition which already exist
		/// by disabling its default value
		/// This will also force the Button to not use
		/// a default highlight/pressed color, instead it
		/// used the sprite transition we want.
		/// </summary>
		public UGUITransitionState transition
		{
			get
			{
				return m_TransitionOverride;
			}
			set
			{
				if (m_TransitionOverride == value)
					return;

				m_TransitionOverride = value;
				m_TransitionOverridden = true;

				// Reapplies the current state instantly, so the new mode shows without waiting for
				// pointer input.
				DoStateTransition(currentSelectionState, true);
			}
		}

		public IAtlasIgloo GetAtlas
		{
			get { return Atlas; }
		}
		/// <summary>
		/// Name of the sprite in the selection state highlighted
		/// </summary>
		public string HighlightSpriteName
		{
			get
			{
				return m_HighlightSpriteName;
			}
			set
			{
				if (m_HighlightSpriteName != value)
				{
					m_HighlightSpriteName = value;
					UpdateSelectionStateSprite();
				}
			}
		}

		/// <summary>
		/// Name of the sprite in the selection state Pressed
		/// </summary>
		public string PressedSpriteName
		{
			get
			{
				return m_PressedSpriteName;
			}
			set
			{
				if (m_PressedSpriteName != value)
				{
					m_PressedSpriteName = value;
					UpdateSelectionStateSprite();
				}
			}
		}

		/// <summary>
		/// Name of the sprite in the selection state Disabled
		/// </summary>
		public string DisabledSpriteName
		{
			get
			{
				return m_DisabledSpriteName;
			}
			set
			{
				if (m_DisabledSpriteName != value)
				{
					m_DisabledSpriteName = value;
					UpdateSelectionStateSprite();
				}
			}
		}

		public int CurrentSelectionState
		{
			get
			{
				// A non-interactable button reports Disabled whatever its stored state is.
				if (!this.IsInteractable())
					return (int)SelectionState.Disabled;

				return (int)currentSelectionState;
			}
		}

		public event Action<int, bool> StateUpdated
		{
			add
			{
				m_StateUpdated += value;
			}
			remove
			{
				m_StateUpdated -= value;
			}
		}

		public abstract List<IImageOverride> ChildrenImages { get; }

		protected override void OnEnable()
		{
			base.OnEnable();
			// Loads the texture for the atlas set now, or releases it if there is none, then tells
			// listeners the state instantly.
			OnAtlasChanged();
			
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			
			// Raised after base.OnDisable, so listeners get the state that stands once the button
			// is off.
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}

		private void OnAtlasChanged()
		{
			// Without an atlas only the texture is released; the sprite state already on the
			// button stays as it is.
			if(Atlas.IsNullExt())
			{
				if(m_SpriteController.IsNotNullExt())
				{
					m_SpriteController.ReleaseAtlasTexture();
				}

				return;
			}

			LoadAtlasTexture();
		}

		public void Refresh()
		{
			m_StateUpdated.Invoke(CurrentSelectionState, true);
			// Listeners are told first, even when no texture is loaded and the sprites cannot be
			// rebuilt.
			if(!Texture)
			{
				return;
			}

			UpdateSelectionStateSprite();
		}

		protected override void OnDestroy()
		{
			base.StopAllCoroutines();
			ReleaseControllers();
			base.OnDestroy();
		}

		protected void ReleaseControllers()
		{
			// In the editor the controller is kept rather than released.
			if (!UnityEngine.Application.isEditor && m_SpriteController.IsNotNullExt())
			{
				m_SpriteController.Release();
				m_SpriteController = null;
			}
		}

		protected void UpdateSelectionStateSprite()
		{
			if(this.AtlasData.IsNullExt() || !Texture)
			{
				return;
			}

			var stateData = new SpriteStateData
			{
				HighlightedSpriteData = AtlasData.FindSpriteData(m_HighlightSpriteName),
				PressedSpriteData = AtlasData.FindSpriteData(m_PressedSpriteName),
				DisabledSpriteData = AtlasData.FindSpriteData(m_DisabledSpriteName)
			};
				
			// Pixels per unit is the atlas value times the resolution ratio; for example, 100 at a
			// ratio of 0.5 gives 50. Flips are always off for button states.
			GetSpriteController().LoadSpriteState(stateData, Texture, AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, false, false);
		}

		private SpriteDataController GetSpriteController()
		{
			if(m_SpriteController.IsNullExt())
			{
				m_SpriteController = new SpriteDataController(Refresh, RefreshSpriteState);
			}

			return m_SpriteController;
		}

		protected void LoadAtlasTexture()
		{
			// Failure is only logged, and the button keeps its previous sprite state.
			if (!GetSpriteController().LoadTexture(this.Atlas as IAtlasIgloo))
			{
				m_Logger.ErrorFormat("Unable to load atlas texture, see previous error logs.");
			}
		}

		private void RefreshSpriteState(SpriteState aSpriteState)
		{
			// Drops a sprite state that arrives after the button was destroyed.
			if (this.IsDestroyed())
				return;
			
			this.spriteState = aSpriteState;
		}

		public override void OnPointerUp(PointerEventData aEventData)
		{
			base.OnPointerUp(aEventData);

			// Deselects as soon as the pointer is released, so the button drops its selection once
			// a press ends.
			OnDeselect(aEventData);
		}

		protected override void DoStateTransition(SelectionState aState, bool aInstant)
		{
			// A destroyed or inactive button skips the visuals but still notifies listeners.
			if(this.IsDestroyed() || !IsActive())
			{
				m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
				return;
			}

			var colorTint = UnityEngine.Color.black;
			UnityEngine.Sprite sprite;
			string trigger;

			switch (aState)
			{
				case SelectionState.Normal:
					colorTint = colors.normalColor;
					// A null override sprite makes the image fall back to its own sprite in the
					// normal state.
					sprite = null;
					trigger = animationTriggers.normalTrigger;
					break;
				case SelectionState.Highlighted:
					colorTint = colors.highlightedColor;
					sprite = spriteState.highlightedSprite;
					trigger = animationTriggers.highlightedTrigger;
					break;
				case SelectionState.Pressed:
					colorTint = colors.pressedColor;
					sprite = spriteState.pressedSprite;
					trigger = animationTriggers.pressedTrigger;
					break;
				case SelectionState.Disabled:
					colorTint = colors.disabledColor;
					sprite = spriteState.disabledSprite;
					trigger = animationTriggers.disabledTrigger;
					break;
				default:
					colorTint = UnityEngine.Color.black;
					sprite = null;
					trigger = string.Empty;
					break;
			}

			switch (m_TransitionOverride)
			{
				case UGUITransitionState.ColorTint:
					// The tint is scaled by colorMultiplier; for example, a channel of 0.5 with a
					// multiplier of 2 targets 1.
					StartColorTween(colorTint * colors.colorMultiplier, aInstant);
					break;
				case UGUITransitionState.SpriteSwap:
					DoSpriteSwap(sprite);
					break;
				case UGUITransitionState.Animation:
					TriggerAnimation(trigger);
					break;
				// SpriteSwapAndColor runs both the ColorTint and the SpriteSwap steps.
				case UGUITransitionState.SpriteSwapAndColor:
					StartColorTween(colorTint * colors.colorMultiplier, aInstant);
					DoSpriteSwap(sprite);
					break;
			}

			m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
		}

		private void StartColorTween(UnityEngine.Color aTargetColor, bool aInstant)
		{
			if (!this.targetGraphic)
				return;

			// An instant transition uses zero duration, otherwise fadeDuration; the flags ignore
			// time scale and include alpha.
			this.targetGraphic.CrossFadeColor(aTargetColor, aInstant ? 0f : colors.fadeDuration, true, true);
		}

		private void DoSpriteSwap(UnityEngine.Sprite aNewSprite)
		{
			if (!this.image)
				return;

			this.image.overrideSprite = aNewSprite;
		}

		private void TriggerAnimation(string aTriggername)
		{
			if (string.IsNullOrEmpty(aTriggername) || !this.animator || !this.animator.isActiveAndEnabled || !this.animator.runtimeAnimatorController)
				return;

			// All four triggers are reset first, so a trigger from an earlier state cannot fire
			// after this one.
			this.animator.ResetTrigger(this.animationTriggers.normalTrigger);
			this.animator.ResetTrigger(this.animationTriggers.pressedTrigger);
			this.animator.ResetTrigger(this.animationTriggers.highlightedTrigger);
			this.animator.ResetTrigger(this.animationTriggers.disabledTrigger);
			this.animator.SetTrigger(aTriggername);
		}

		#region ISerializationCallbackReceiver

		/// <summary>
		/// Modes the base enum shares are written into base.transition, mapped by numeric value.
		/// SpriteSwapAndColor leaves base.transition as it was.
		/// </summary>
		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
			// Force serializing on specifix property
			if (m_TransitionOverride != UGUITransitionState.SpriteSwapAndColor)
				base.transition = (Transition)m_TransitionOverride;

			// Transition have been changed by this class AFTER this point
			m_TransitionOverridden = true;
		}

		/// <summary>
		/// Only a non-ColorTint base value on a button not yet marked overridden is copied back
		/// into the override.
		/// </summary>
		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
			// Overridden transition is not serialized, but we are forcing base.transition
			// to be serialized already.
			if (base.transition != Transition.ColorTint && !m_TransitionOverridden)
				m_TransitionOverride = (UGUITransitionState)base.transition;
		}


		#endregion ISerializationCallbackReceiver


		/// <summary>
		/// These explicit interface members expose the Selectable's own state to linked components
		/// and to sprite-swap code.
		/// </summary>
		bool ISpriteSelectableOverride.interactable
		{
			get { return this.interactable; }
		}

		SpriteState ISpriteSwapOverride.spriteState
		{
			get 
			{
				return this.spriteState;
			}
			set
			{
				this.spriteState = value;
			}
		}

		AnimationTriggers ISpriteSwapOverride.animationTriggers
		{
			get 
			{
				return this.animationTriggers;
			}
			set
			{
				this.animationTriggers = value;
			}
		}

		ColorBlock ISelectable.colors
		{
			get { return this.colors; }
		}

		UnityEngine.GameObject ISelectable.gameObject
		{
			get { return this.gameObject; }
		}
	}
}
