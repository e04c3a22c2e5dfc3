namespace BelmeZa
{
	using BelmeZa.Extension.Dotnet;
	using UnityEngine;
	using UnityEngine.EventSystems;


	/// <summary>
	/// Lets the content overshoot its bounds by a viewport ratio, then animates it back once
	/// dragging, scrollbar or wheel input ends.
	/// </summary>
	public class ElasticBoundsClampBehaviour : AbstractClampBehaviour
	{
		[Tooltip("[0-1] The ratio of the viewport size that is allowed to scroll over")]
		public float m_Tolerance;
		[Tooltip("The velocity at which the scroll back will be applied when the mouse is released")]
		public Vector2 m_ScrollBackVelocity;

		private IDragBehaviour m_DragBehaviour;
		private IVirtualScrollbar m_Scrollbar;
		private IMouseWheelController m_MouseWheel;

		protected DampVector2 m_PositionDamping;

		#region Init/Dispose

		public override void Init(IVirtualScrollListConfig aConfig)
		{
			base.Init(aConfig);

			// Do not clamp on drag, we need to be able to go out of bound when we draw
			m_DragBehaviour = m_Config.GetBehaviour<IDragBehaviour>();

			// We wait for the scrollBar for a soft clamping
			m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
			m_MouseWheel = m_Config.MouseWheelController<IMouseWheelController>();

			m_ItemContainer.StopMovingRequested += Reset;
			m_DragBehaviour.DragEnd += OnDragEnd;

			if (m_MouseWheel.IsNotNullExt())
			{
				m_MouseWheel.PostScroll += OnMouseWheelScroll;
			}

			// Only the magnitudes are kept; PullBack picks the sign from the direction of the
			// target.
			m_ScrollBackVelocity = new Vector2(Mathf.Abs(m_ScrollBackVelocity.x), Mathf.Abs(m_ScrollBackVelocity.y));
		}

		protected void OnDestroy()
		{
			if (m_ItemContainer.IsNotNullExt())
			{
				m_ItemContainer.StopMovingRequested -= Reset;
			}

			if (m_DragBehaviour.IsNotNullExt())
			{
				m_DragBehaviour.DragEnd -= OnDragEnd;
			}

			if (m_MouseWheel.IsNotNullExt())
			{
				m_MouseWheel.PostScroll -= OnMouseWheelScroll;
			}

			m_DragBehaviour = null;
			m_Scrollbar = null;
			m_MouseWheel = null;
			m_PositionDamping = null;
			base.OnDestroy();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The minimum bounds that can be reached
		/// </summary>
		public override Vector2 LowClampBounds
		{
			get
			{
				// With content smaller than the viewport the range keeps the content inside the
				// viewport; otherwise it keeps the viewport covered by content.
				Vector2 result = Vector2.zero;
				//X
				if (m_LockX)
				{
					result.x = float.NegativeInfinity;
				}
				else if (m_Viewport.Width > m_ItemContainer.MaxWidth)
				{
					result.x = m_Viewport.Left - m_ItemContainer.MaxLeft;
				}
				else
				{
					result.x = -(m_ItemContainer.MaxRight - m_Viewport.Right);
				}

				//Y
				if (m_LockY)
				{
					result.y = float.NegativeInfinity;
				}
				else if (m_Viewport.Height > m_ItemContainer.MaxHeight)
				{
					result.y = m_Viewport.Bottom - m_ItemContainer.MaxBottom;
				}
				else
				{
					result.y = -(m_ItemContainer.MaxTop - m_Viewport.Top);
				}

				return result;
			}
		}

		/// <summary>
		/// The maximum bounds that can be reached
		/// </summary>
		public override Vector2 HighClampBounds
		{
			get
			{
				Vector2 result = Vector2.zero;
				//X
				if (m_LockX)
				{
					result.x = float.PositiveInfinity;
				}
				else if (m_Viewport.Width > m_ItemContainer.MaxWidth)
				{
					result.x = m_Viewport.Right - m_ItemContainer.MaxRight;
				}
				else
				{
					result.x = -(m_ItemContainer.MaxLeft - m_Viewport.Left);
				}

				//Y
				if (m_LockY)
				{
					result.y = float.PositiveInfinity;
				}
				else if (m_Viewport.Height > m_ItemContainer.MaxHeight)
				{
					result.y = m_Viewport.Top - m_ItemContainer.MaxTop;
				}
				else
				{
					result.y = -(m_ItemContainer.MaxBottom - m_Viewport.Bottom);
				}

				return result;
			}
		}
		#endregion

		#region Clamping
		public override Vector3 Clamp(Vector3 aValue)
		{
			// At rest, with no pull back running, the content is held inside its bounds; while it
			// moves or springs back it may overshoot them by the tolerance.
			if (ShouldClamp() && m_PositionDamping.IsNullExt())
			{
				return Clamp_Internal(aValue);
			}
			else
			{
				return Clamp_Internal(aValue, m_Tolerance);
			}
		}
		#endregion

		#region Events
		protected virtual void OnDragEnd(PointerEventData aEventData)
		{
			DragBehaviourOnReleased();
		}

		protected virtual void OnMouseWheelScroll()
		{
			DragBehaviourOnReleased();
		}

		/// <summary>
		/// This triggered when the mouse button is released while dragging the grid
		/// </summary>
		protected virtual void DragBehaviourOnReleased()
		{
			// Unsubscribes first so repeated releases never stack more than one handler.
			m_DragBehaviour.IsMovingChanged -= OnIsMovingChanged;

			// While drag inertia is still moving, the pull back waits until movement stops.
			if (m_DragBehaviour.IsMoving)
			{
				m_DragBehaviour.IsMovingChanged += OnIsMovingChanged;
			}
			else
			{
				PullBack();
			}
		}

		protected virtual void PullBack()
		{
			Vector3 targetPosition = Clamp_Internal(m_ItemContainer.LocalPosition);

			// Each axis moves towards the clamped target; for example a target below the current y
			// gives a negative y velocity.
			Vector2 velocity = new Vector2(
				targetPosition.x < m_ItemContainer.LocalPosition.x ? -Mathf.Abs(m_ScrollBackVelocity.x) : Mathf.Abs(m_ScrollBackVelocity.x),
				targetPosition.y > m_ItemContainer.LocalPosition.y ? Mathf.Abs(m_ScrollBackVelocity.y) : -Mathf.Abs(m_ScrollBackVelocity.y)
			);

			// Already in bounds, so no damping is started.
			if (targetPosition != m_ItemContainer.LocalPosition)
			{
				m_PositionDamping = DampVector2.Start(velocity, Time.time, m_ItemContainer.LocalPosition, targetPosition);
			}
		}
		#endregion
		#region Callbacks

		private void OnIsMovingChanged(bool aValue)
		{
			m_DragBehaviour.IsMovingChanged -= OnIsMovingChanged;
			PullBack();
		}
		#endregion
		#region IGridBehaviour
		protected void LateUpdate()
		{
			// Damping not in use, we bail out
			if (m_PositionDamping.IsNullExt())
			{
				return;
			}

			Vector2 outValue;
			if (m_PositionDamping.Update(Time.time, out outValue))
			{
				m_PositionDamping = null;
			}
			Vector3 position = new Vector3(outValue.x, outValue.y, m_ItemContainer.LocalPosition.z);
			// Stops the animation once it would leave the tolerance band, so the content never
			// springs past it.
			if (ClampIfRequired(m_Tolerance, ref position))
			{
				m_PositionDamping = null;
			}

			m_ScrollBehaviour.ScrollTo(aForce: true, aScrollPosition: position);

		}

		protected virtual bool ShouldClamp()
		{
			return !m_DragBehaviour.IsMoving && !IsScrolling() && m_ItemContainer.MaxHeight > m_Viewport.Height;
		}

		protected virtual bool IsScrolling()
		{
			// A missing scrollbar or wheel counts as not scrolling.
			return m_Scrollbar != null && m_Scrollbar.IsScrolling || m_MouseWheel.IsNotNullExt() && m_MouseWheel.IsScrolling;
		}

		protected void Reset()
		{
			m_PositionDamping = null;
		}

		/// <summary>
		/// Check whether the value would be clamped
		/// </summary>
		/// <param name="aValue">The next item container position beeing updated</param>
		public override bool ClampIfRequired(ref Vector3 aValue)
		{
			var position = base.Clamp(aValue);
			return position != aValue;
		}

		/// <summary>
		/// Clamp the next item container position to the list limits
		/// </summary>
		/// <param name="aTolerance">[0-1] The ratio of the viewport size that is allowed to scroll over</param>
		/// <param name="aPosition">The proposaed position</param>
		protected virtual bool ClampIfRequired(float aTolerance, ref Vector3 aPosition)
		{
			var position = Clamp_Internal(aPosition, aTolerance);
			return position != aPosition;
		}
		#endregion

		/// <summary>
		/// Tolerance widens each bound by that share of the viewport; for example a 400 high
		/// viewport with 0.25 allows 100 of overshoot.
		/// </summary>
		protected virtual Vector3 Clamp_Internal(Vector3 aValue, float aTolerance)
		{
			float bound;

			if (!m_LockY)
			{
				if (m_Viewport.Height > m_ItemContainer.MaxHeight)
				{
					aValue.y = ClampVertical(aValue.y);
				}
				else
				{
					//The maximum bound the draw can take
					bound = -(m_ItemContainer.MaxTop - m_Viewport.Top + m_Viewport.Height * aTolerance);
					if (aValue.y < bound)
					{
						aValue.y = bound;
					}

					bound = -(m_ItemContainer.MaxBottom - m_Viewport.Bottom - m_Viewport.Height * aTolerance);
					if (aValue.y > bound)
					{
						aValue.y = bound;
					}
				}
			}

			if (!m_LockX)
			{
				if (m_Viewport.Width > m_ItemContainer.MaxWidth)
				{
					aValue.x = ClampHorizontal(aValue.x);
				}
				else
				{
					//The maximum bound the draw can take
					bound = -(m_ItemContainer.MaxLeft - m_Viewport.Left - m_Viewport.Width * aTolerance);
					if (aValue.x > bound)
					{
						aValue.x = bound;
					}

					bound = -(m_ItemContainer.MaxRight - m_Viewport.Right + m_Viewport.Width * aTolerance);
					if (aValue.x < bound)
					{
						aValue.x = bound;
					}
				}
			}

			return aValue;
		}

		/// <summary>
		/// Clamp the horizontal position of the <see cref="IVirtualScrollListItemContainer"/>
		/// </summary>
		/// <param name="aX">Value to Clamp</param>
		/// <returns></returns>
		protected override float ClampHorizontal(float aX)
		{
			Vector2 lowClampBounds = LowClampBounds;
			Vector2 highClampBounds = HighClampBounds;
			aX = Mathf.Clamp(aX, lowClampBounds.x, highClampBounds.x);
			return aX;
		}

		/// <summary>
		/// Clamp the vertical position of the <see cref="IVirtualScrollListItemContainer"/>
		/// </summary>
		/// <param name="aY">Value to Clamp</param>
		/// <returns></returns>
		protected override float ClampVertical(float aY)
		{
			Vector2 lowClampBounds = LowClampBounds;
			Vector2 highClampBounds = HighClampBounds;
			aY = Mathf.Clamp(aY, lowClampBounds.y, highClampBounds.y);
			return aY;
		}
	}
}
