/*
 * Awake finds an ISelectable on m_Link, starts from the normal color and subscribes to its
 * StateUpdated event. Each reported state then picks a color from either the link's ColorBlock or
 * this component's m_Colors. Subclasses override the per-state hooks and ColorUpdated to apply
 * m_CurrentColor to their target.
 */
using UnityEngine;
using UnityEngine.UI;

using Type = System.Type;

namespace BelmeZa
{
	public abstract class AbstractColorLink<T> : UnityBehaviour
	{
		public GameObject m_Link;
		public bool m_UseLinkColors;

		protected T Target { get; set; }
		protected ISelectable Link { get; set; }

		protected UnityEngine.Color m_CurrentColor; 
		[SerializeField] protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;

		protected void Awake()
		{
			// With no link object, or no ISelectable on it, the error is logged and the component
			// disables itself before subscribing, so it never gets state updates.
			if (m_Link == null)
			{
				UnityEngine.Debug.LogError(string.Format("{0} :: Link needs a ISelectable component", typeof(AbstractColorLink<T>)), gameObject);
				this.enabled = false;
				return;
			}

			Link = m_Link.GetComponent(typeof(ISelectable)) as ISelectable;

			if (Link == null)
			{
				UnityEngine.Debug.LogError(string.Format("{0} :: Link needs a ISelectable component", typeof(AbstractColorLink<T>)), gameObject);
				this.enabled = false;
				return;
			}

			m_CurrentColor = CurrenColorBlock.normalColor;
			// Runs ColorUpdated once, instantly, so the target starts at the normal color.
			ColorUpdated(true);

			Link.StateUpdated += LinkOnStateUpdated;
		}

		private void LinkOnStateUpdated(int aState, bool aInstant)
		{
			// A value outside the four cases changes no color, but ColorUpdated still runs.
			switch((UGUISelectionState) aState)
			{
				case UGUISelectionState.Normal:
					Normal(CurrenColorBlock.normalColor, aInstant);
					break;
				case UGUISelectionState.Highlighted:
					Highlighted(CurrenColorBlock.highlightedColor, aInstant);
					break;
				case UGUISelectionState.Pressed:
					Pressed(CurrenColorBlock.pressedColor, aInstant);
					break;
				case UGUISelectionState.Disabled:
					Disabled(CurrenColorBlock.disabledColor, aInstant);
					break;
			}
			ColorUpdated(aInstant);
		}

		protected virtual void Normal(Color aColor, bool aInstant)
		{
			m_CurrentColor = aColor;
		}

		protected virtual void Highlighted(Color aColor, bool aInstant)
		{
			m_CurrentColor = aColor;
		}

		protected virtual void Pressed(Color aColor, bool aInstant)
		{
			m_CurrentColor = aColor;
		}

		protected virtual void Disabled(Color aColor, bool aInstant)
		{
			m_CurrentColor = aColor;
		}

		protected virtual void ColorUpdated(bool aInstant)
		{
		}
		
		protected ColorBlock CurrenColorBlock
		{
			get
			{
				// Read on every call, so toggling m_UseLinkColors takes effect at the next state
				// change.
				return m_UseLinkColors ? Link.colors : m_Colors;
			}
		}
	}
}
