/*
 * Lays out the items of a virtual scroll list end to end along the configured fill direction and
 * tracks which window of them is displayed. Init takes the list controller, item container, scroll
 * behaviour and scroller from the config, and must run before any other member because every
 * method reads the fields it sets. Item add, remove and resize events all lead into
 * Reposition(int, bool, bool). That method anchors on the current middle index and re-places items
 * outward from it, each one from its neighbour. Container movement only recomputes the middle
 * index, and Update later applies the resulting window by toggling item states and raising
 * OnCenterIndexChanged.
 */
namespace BelmeZa
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using BelmeZa.Extension.Dotnet;


	public class DefaultPositioningBehaviour : AbstractScrolllistBehaviour, IPositioningBehaviour
	{
		protected IVirtualScrollListController m_ItemList;
		protected IVirtualScrollListItemContainer m_ItemContainer;
		protected IScrollBehaviour m_ScrollBehaviour;

		protected IVirtualScrollerController m_Scroller;

		/// <summary>
		/// Window of indices sized from MaxDisplayCount around Mid; Begin and End decide what
		/// UpdateVisibleItems shows, and its NeedUpdate flag is polled in Update.
		/// </summary>
		protected VirtualScrollIndexBounds m_ScrollIndexBounds;
		/// <summary>
		/// Maps an item index to its slot in m_ItemList; every GetMetaData lookup goes through it,
		/// and RefreshIndexing rebuilds it whenever the count may have changed.
		/// </summary>
		protected VirtualScrollListIndex m_Indexing;

		/// <summary>
		/// Items currently set to Displayed, kept in step by UpdateVisibleItems and OnItemRemoved
		/// so they can be hidden when they leave the window.
		/// </summary>
		protected List<IVirtualScrollItemMetaData> m_DisplayList;


		/// <summary>
		/// Raised at the end of every Reposition, whichever branch ran.
		/// </summary>
		public event Action PositioningChanged;
		/// <summary>
		/// Carries the previous and the new middle index; raised from Update rather than at the
		/// moment Mid changes.
		/// </summary>
		public event Action<int, int> OnCenterIndexChanged;
		#region Init/Dispose




		public override void Init(IVirtualScrollListConfig aConfig)
		{
			base.Init(aConfig);

			m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
			m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
			m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();

			m_Scroller = m_Config.Scroller<IVirtualScrollerController>();

			// Appends reach the single-argument Reposition overload, which also subscribes to the
			// item's SizeChanged.
			m_ItemList.ItemAdded += Reposition;
			m_ItemList.ItemRemoved += OnItemRemoved;
			m_ItemContainer.PositionChanged += OnItemContainerPositionChanged;

			m_ScrollIndexBounds = new VirtualScrollIndexBounds(m_Config.MaxDisplayCount);
			m_DisplayList = new List<IVirtualScrollItemMetaData>();
		}


		protected void OnDestroy()
		{
			if (m_ItemList.IsNotNullExt())
			{
				m_ItemList.ItemAdded -= Reposition;
				m_ItemList.ItemRemoved -= OnItemRemoved;
			}
			m_ItemList = null;

			if (m_ItemContainer.IsNotNullExt())
			{
				m_ItemContainer.PositionChanged -= OnItemContainerPositionChanged;
			}
			m_ItemContainer = null;
			base.OnDestroy();
		}
		#endregion

		#region Update
		/// <summary>
		/// Visibility changes are deferred to here: UpdateMidIndex only records the new middle, and
		/// the window is applied on the next frame while NeedUpdate is set.
		/// </summary>
		protected void Update()
		{
			if (m_ScrollIndexBounds.NeedUpdate)
			{
				UpdateVirtualIndexes();
			}
		}
		#endregion

		#region Repositioning
		/// <summary>
		/// Hnalde item removal and reposition others item depending of the index
		/// </summary>
		protected virtual void OnItemRemoved(IVirtualScrollItemMetaData aMetaData)
		{
			// Re-lays the remaining items first; the size handler is then detached so later
			// resizes of this item no longer move the list.
			Reposition(aMetaData.Index, aIsRemove: true, aIsItemResize: false);
			aMetaData.SizeChanged -= OnItemSizeChanged;

			// The item may never have been displayed, hence the -1 check; if it was, it is hidden
			// before being dropped from the display list.
			int i = m_DisplayList.IndexOf(aMetaData);
			if (i != -1)
			{
				m_DisplayList[i].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
				m_DisplayList.RemoveAt(i);
			}
		}

		/// <summary>
		/// Refresh item position
		/// </summary>
		protected virtual void Reposition(IVirtualScrollItemMetaData aMetaData)
		{
			// Paired with the unsubscribe in OnItemRemoved; without it a resized item would not
			// trigger a re-layout of its neighbours.
			Reposition(aMetaData.Index);
			// We listen to size changed
			aMetaData.SizeChanged += OnItemSizeChanged;
		}

		/// <summary>
		/// Reposition after the item size change
		/// </summary>
		/// <param name="aIndex"></param>
		protected virtual void OnItemSizeChanged(int aIndex)
		{
			// The resize flag keeps the middle item at its own position instead of copying its
			// successor's.
			Reposition(aIndex, aIsRemove: false, aIsItemResize: true);
		}

		/// <summary>
		/// Reposition on Append
		/// </summary>
		/// <param name="aIndex"></param>
		protected virtual void Reposition(int aIndex)
		{
			Reposition(aIndex, aIsRemove: false, aIsItemResize: false);
		}

		/// <summary>
		/// Update the virtual list and the positions of its elements
		/// </summary>
		/// <param name="aIndex">The index of the item what trigger the reposition</param>
		/// <param name="aIsRemove"></param>
		/// <param name="aIsItemResize"></param>
		protected virtual void Reposition(int aIndex, bool aIsRemove, bool aIsItemResize)
		{
			// Rebuilt first because every GetMetaData call below depends on the indexing matching
			// the current count.
			RefreshIndexing();

			// Captured before any item moves so Refresh can restore the same edge anchor
			// afterwards.
			VirtualScrollListEnum.EScrollTo previousScrollerPosition = m_Scroller.CurrentScrollAnchor;

			// Remove from the last index
			if (aIndex >= m_ItemList.Count && aIsRemove == true)
			{
				// Removal past the last index moves no item; only the window end, the indexing and
				// the middle are updated.
				m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);
				RefreshIndexing();
				UpdateMidIndex();
			}
			else if (aIndex < m_ItemList.Count)
			{
				// Reposition on append
				if (aIndex == 0 && m_ItemList.Count == 1 && aIsRemove == false)
				{
					// The list just received its first item, so it is placed on the origin edge
					// instead of relative to a neighbour.
					PositionFirstItem();
				}
				else if (aIndex == m_ScrollIndexBounds.Mid && aIsRemove == false)
				{
					// An item inserted at the middle index takes the position of the item it
					// pushed to Mid + 1, so the view does not jump. Example: Mid 3, count 6 gives
					// depend = min(4, 5) = 4, and the new item copies item 4's position. On a
					// resize depend stays aIndex, so the item keeps its own position.
					int depend = aIndex;
					GetMetaData(aIndex).Index = depend;

					if (aIsItemResize == false)
					{
						depend = Mathf.Min(m_ScrollIndexBounds.Mid + 1, m_ItemList.Count - 1);
					}
					GetMetaData(aIndex).SetPosition(GetMetaData(depend).Position.x, GetMetaData(depend).Position.y);
				}

				// Indices are renumbered to list order before the neighbour walks, since
				// PositionItemFromNext and PositionItemFromPrevious find neighbours by Index ± 1.
				for (int i = 0; i < m_ItemList.Count; i++)
				{
					m_ItemList[i].Index = i;
				}

				// Reposition backward from the mid
				if (aIndex < m_ScrollIndexBounds.Mid)
				{
					// The middle item stays fixed as the anchor, so only items before it move,
					// each placed from its following neighbour down to index 0. On removal the
					// walk starts one index lower, and with Mid 0 the loop does not run.
					int beginIndex = aIsRemove ? m_ScrollIndexBounds.Mid - 2 : m_ScrollIndexBounds.Mid - 1;
					for (int i = beginIndex; i >= 0; i--)
					{
						PositionItemFromNext(GetMetaData(i));
					}
				}
				// Reposition Forward
				else if (aIndex > m_ScrollIndexBounds.Mid)
				{
					// Only items after the anchor move, each placed from its predecessor up to
					// m_Indexing.Max, so earlier items keep their positions.
					for (int i = m_ScrollIndexBounds.Mid + 1; i <= m_Indexing.Max; i++)
					{
						PositionItemFromPrevious(GetMetaData(i));
					}
				}
				// Reposition backward then forward
				else
				{
					// The change is at the anchor itself, so both sides are rebuilt outward from
					// it.
					for (int i = m_ScrollIndexBounds.Mid - 1; i >= 0; i--)
					{
						PositionItemFromNext(GetMetaData(i));
					}

					for (int i = m_ScrollIndexBounds.Mid + 1; i <= m_Indexing.Max; i++)
					{
						PositionItemFromPrevious(GetMetaData(i));
					}
				}

				// The middle is recomputed only after the moves because it is derived from item
				// positions.
				m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);
				RefreshIndexing();
				UpdateMidIndex();
			}
			// Runs on every path, including when aIndex is past the end and no item was placed.
			DispatchChangedEvent();
			Refresh(previousScrollerPosition);
		}



		#endregion

		#region Virtual indexes
		/// <summary>
		/// A container move only recomputes Mid; the visible window follows in the next Update.
		/// </summary>
		protected virtual void OnItemContainerPositionChanged()
		{
			UpdateMidIndex();
		}

		protected virtual void UpdateMidIndex()
		{
			// An empty list yields null, which maps to middle index 0.
			IVirtualScrollItemMetaData itemCloser = ItemCloserToPosition(m_ItemContainer.LocalPosition);
			m_ScrollIndexBounds.SetMid(itemCloser.IsNullExt() ? 0 : itemCloser.Index);
		}

		protected virtual void UpdateVirtualIndexes()
		{
			if (m_ScrollIndexBounds.MidIndexChanged)
			{
				CenterIndexChanged();
			}

			m_ScrollIndexBounds.Updated();
			m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);

			UpdateVisibleItems();
		}

		protected virtual void UpdateVisibleItems()
		{
			// Displayed is set for every index in [Begin, End) on each pass, even for items
			// already shown; the list only gains the items it lacks.
			for (int i = m_ScrollIndexBounds.Begin; i < m_ScrollIndexBounds.End; i++)
			{
				GetMetaData(i).ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed); 
				if (!m_DisplayList.Contains(GetMetaData(i)))
				{
					m_DisplayList.Add(GetMetaData(i));
				}
			}

			// Walks backwards so RemoveAt does not shift entries not yet visited; any item whose
			// Index has left the window is hidden.
			for (int i = m_DisplayList.Count - 1; i >= 0; i--)
			{
				if (!m_ScrollIndexBounds.Contains(m_DisplayList[i].Index))
				{
					m_DisplayList[i].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
					m_DisplayList.RemoveAt(i);
				}
			}
		}

		protected virtual void CenterIndexChanged()
		{
			OnCenterIndexChanged.SafeInvokeExt(m_ScrollIndexBounds.PreviousMid, m_ScrollIndexBounds.Mid);
		}

		protected virtual void DispatchChangedEvent()
		{
			PositioningChanged.SafeInvokeExt();
		}
		#endregion
		#region Positioning
		public virtual IVirtualScrollItemMetaData ItemCloserToPosition(Vector2 aPosition)
		{
			// Linear scan over all items. The strict < keeps the earliest item on ties, and an
			// empty list returns null.
			float distanceToCenter = float.MaxValue;
			IVirtualScrollItemMetaData closer = null;

			for (int i = 0; i < m_ItemList.Count; i++)
			{
				float currentDistance = ItemDistanceFromTarget(aPosition, GetMetaData(i).Position);
				if (currentDistance < distanceToCenter)
				{
					distanceToCenter = currentDistance;
					closer = GetMetaData(i);
				}
			}

			return closer;
		}

		public virtual Vector2 ItemPositionCloserTo(Vector2 aPosition)
		{
			// Requires a non-empty list, since the nearest item is dereferenced directly.
			return ItemCloserToPosition(aPosition).Position;
		}

		/// <summary>
		/// Position the first item when the list is empty
		/// </summary>
		protected virtual void PositionFirstItem()
		{
			// Each case puts the item's leading edge at 0 on the fill axis, then forces the scroll
			// to that edge. Example: TopToBottom with height 80 gives y = -40, so the item's top
			// lies at 0.
			IVirtualScrollItemMetaData firstItem = GetMetaData(0);

			switch (m_Config.FillDirection)
			{
				case VirtualScrollListEnum.EFillDirection.TopToBottom:
					firstItem.SetY(-firstItem.HalfHeight);
					m_ScrollBehaviour.ScrollTo(aForce: true, aScrollPosition: VirtualScrollListEnum.EScrollTo.Top);
					break;

				case VirtualScrollListEnum.EFillDirection.BottomToTop:
					firstItem.SetY(firstItem.HalfHeight); 
					m_ScrollBehaviour.ScrollTo(aForce: true, aScrollPosition: VirtualScrollListEnum.EScrollTo.Bottom);
					break;

				case VirtualScrollListEnum.EFillDirection.LeftToRight:
					firstItem.SetX(firstItem.HalfWidth);
					m_ScrollBehaviour.ScrollTo(aForce: true, aScrollPosition: VirtualScrollListEnum.EScrollTo.Left);
					break;

				case VirtualScrollListEnum.EFillDirection.RightToLeft:
					firstItem.SetX(-firstItem.HalfWidth);
					m_ScrollBehaviour.ScrollTo(aForce: true, aScrollPosition: VirtualScrollListEnum.EScrollTo.Right);
					break;

				default:
					Logging.Debug.LogWarning(String.Format("AbstractPositioningBehaviour::PositionFirstItem -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), this.gameObject);
					break;
			}
		}

		protected virtual void PositionItemFromNext(IVirtualScrollItemMetaData aTarget)
		{
			PositionItemFromNext(aTarget, GetNextMetaData(aTarget.Index));
		}

		protected virtual void PositionItemFromNext(IVirtualScrollItemMetaData aTarget, IVirtualScrollItemMetaData aAdjacent)
		{
			// Places aTarget before aAdjacent in fill order, PaddingBetweenItems apart; a null
			// neighbour counts as an edge at 0. Example, TopToBottom: next Top -200, height 100,
			// padding 10 gives y = -140, so the target's bottom sits at -190, 10 above its
			// neighbour.
			switch (m_Config.FillDirection)
			{
				case VirtualScrollListEnum.EFillDirection.TopToBottom:
					{
						float top = aAdjacent.IsNotNullExt() ? aAdjacent.Top : 0f;
						aTarget.SetY(top + aTarget.HalfHeight + m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.BottomToTop:
					{
						float bottom = aAdjacent.IsNotNullExt() ? aAdjacent.Bottom : 0f;
						aTarget.SetY(bottom - aTarget.HalfHeight - m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.LeftToRight:
					{
						float left = aAdjacent.IsNotNullExt() ? aAdjacent.Left : 0f;
						aTarget.SetX(left - aTarget.HalfWidth - m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.RightToLeft:
					{
						float right = aAdjacent.IsNotNullExt() ? aAdjacent.Right : 0f;
						aTarget.SetX(right + aTarget.HalfWidth + m_Config.PaddingBetweenItems);
					}
					break;

				default:
					Logging.Debug.LogWarning(String.Format("AbstractPositioningBehaviour::RepositionBeforeCenter -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), this.gameObject);
					break;
			}
		}

		protected virtual void PositionItemFromPrevious(IVirtualScrollItemMetaData aTarget)
		{
			PositionItemFromPrevious(aTarget, GetPreviousMetaData(aTarget.Index));
		}

		protected virtual void PositionItemFromPrevious(IVirtualScrollItemMetaData aTarget, IVirtualScrollItemMetaData aAdjacent)
		{
			// Mirror of PositionItemFromNext: aTarget goes after aAdjacent. Example, TopToBottom:
			// previous Bottom -50, height 100, padding 10 gives y = -110, so the target's top sits
			// at -60.
			switch (m_Config.FillDirection)
			{
				case VirtualScrollListEnum.EFillDirection.TopToBottom:
					{
						float bottom = aAdjacent.IsNotNullExt() ? aAdjacent.Bottom : 0f;
						aTarget.SetY(bottom - aTarget.HalfHeight - m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.BottomToTop:
					{
						float top = aAdjacent.IsNotNullExt() ? aAdjacent.Top : 0f;
						aTarget.SetY(top + aTarget.HalfHeight + m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.LeftToRight:
					{
						float right = aAdjacent.IsNotNullExt() ? aAdjacent.Right : 0f;
						aTarget.SetX(right + aTarget.HalfWidth + m_Config.PaddingBetweenItems);
					}
					break;

				case VirtualScrollListEnum.EFillDirection.RightToLeft:
					{
						float left = aAdjacent.IsNotNullExt() ? aAdjacent.Left : 0f;
						aTarget.SetX(left - aTarget.HalfWidth - m_Config.PaddingBetweenItems);
					}
					break;

				default:
					Logging.Debug.LogWarning(String.Format("AbstractPositioningBehaviour::RepositionAfterCenter -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), this.gameObject);
					break;
			}
		}
		#endregion
		#region Others
		protected virtual float ItemDistanceFromTarget(Vector3 aContainerPosition, Vector2 aItemPosition)
		{
			// Sums the container offset and the item position on the fill axis, which gives where
			// the item sits relative to the container's parent origin. Example: container y 300
			// and item y -290 give 10. Unsupported directions return MaxValue, so such items are
			// never chosen.
			switch (m_Config.FillDirection)
			{
				case VirtualScrollListEnum.EFillDirection.TopToBottom:
				case VirtualScrollListEnum.EFillDirection.BottomToTop:
					return Mathf.Abs(aContainerPosition.y + aItemPosition.y);

				case VirtualScrollListEnum.EFillDirection.LeftToRight:
				case VirtualScrollListEnum.EFillDirection.RightToLeft:
					return Mathf.Abs(aContainerPosition.x + aItemPosition.x);

				default:
					return float.MaxValue;
			}
		}

		protected virtual void Refresh(VirtualScrollListEnum.EScrollTo aPreviousScrollerPosition)
		{
			// A free scroll position is re-applied as it stands against the new layout.
			if (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Custom)
			{
				m_ScrollBehaviour.ScrollTo(m_ItemContainer.LocalPosition);
			}
			else if ((aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight)
			|| (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft))
			{
				// Either edge of the fill axis is snapped again with force so the anchored end
				// stays in view after items move; edges of the other axis fall through with no
				// scroll.
				m_ScrollBehaviour.ScrollTo(true, aPreviousScrollerPosition);
			}
		}
		#endregion

		protected virtual IVirtualScrollItemMetaData GetMetaData(int aIndex)
		{
			// The index is first mapped to a list slot through m_Indexing before the list is read.
			return m_ItemList[m_Indexing[aIndex]];
		}

		protected virtual IVirtualScrollItemMetaData GetPreviousMetaData(int aIndex)
		{
			return GetMetaData(aIndex - 1);
		}

		protected virtual IVirtualScrollItemMetaData GetNextMetaData(int aIndex)
		{
			return GetMetaData(aIndex + 1);
		}

		protected virtual void RefreshIndexing()
		{
			if (m_Indexing.IsNullExt())
			{
				// Created on the first call; Count - 1 is the highest index, which is -1 for an
				// empty list.
				m_Indexing = new VirtualScrollListIndex(m_ItemList.Count - 1, IndexingOffset);
			}
			else
			{
				m_Indexing.New(m_ItemList.Count - 1, IndexingOffset);
			}
		}

		#region Proprety
		public virtual int BeginIndex
		{
			get { return m_ScrollIndexBounds.Begin; }
		}

		public virtual int MidIndex
		{
			get { return m_ScrollIndexBounds.Mid; }
		}

		public virtual int EndIndex
		{
			get { return m_ScrollIndexBounds.End; }
		}

		protected virtual int IndexingOffset
		{
			// Zero here; subclasses can override it to shift the mapping built by RefreshIndexing.
			get { return 0; }
		}
		#endregion
	}
}
