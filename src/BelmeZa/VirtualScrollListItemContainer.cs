/*
 * Keeps the item records placed inside one created RectTransform under the mask, and moves that
 * transform as the list scrolls. AddChild and RemoveChild mark the cached extents dirty. Top,
 * Bottom, Left, Right, Height, Width, FirstItem and LastItem then recompute on their next read by
 * finding the lowest and highest Index among the children. Every move passes through the clamp
 * behaviour before LocalPosition is written, and each PositioningChanged recomputes the Max bounds
 * from the whole list. Init must run before any other member, since it creates the transform and
 * the child list.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollListItemContainer : UnityBehaviour, IVirtualScrollListComponent, IVirtualScrollListItemContainer
    {
        #region Fields
        protected float m_Bottom;
        /// <summary>
        /// Holds the records added through AddChild in insertion order; the extent lookups scan it
        /// by Index instead of relying on that order.
        /// </summary>
        protected List<IVirtualScrollItemMetaData> m_Children;
        protected IVirtualScrollListConfig m_Config;
        protected RectTransform m_ContainerTransform;
        /// <summary>
        /// Holds the child with the lowest Index, cached until m_InvalidExtentChildren is set; it
        /// is null when there are no children.
        /// </summary>
        protected IVirtualScrollItemMetaData m_FirstChild;
        protected IVirtualScrollListController m_ItemList;
        protected IPositioningBehaviour m_PositioningBehaviour;
        /// <summary>
        /// Caches the first child's Top minus the last child's Bottom.
        /// </summary>
        protected float m_Height;
        /// <summary>
        /// Set by every add and remove, and cleared only by FindExtentChildren.
        /// </summary>
        protected bool m_InvalidExtentChildren;
        /// <summary>
        /// Set by add, remove and each positioning change, and cleared only when RecalculateSize
        /// finds both extent children.
        /// </summary>
        protected bool m_InvalidSize;
        protected IVirtualScrollItemMetaData m_LastChild;
        protected float m_Left;
        protected float m_Right;
        protected float m_Top;
        protected float m_Width;
        protected IClampBehaviour m_ClampBehaviour;
        #endregion

        #region Methods
        /// <summary>
        /// Pulls the list controller and both behaviours from the config. It then creates a child
        /// GameObject named Container with a RectTransform under the mask and subscribes
        /// UpdateMaxBounds to positioning changes. A second call creates another container and adds
        /// another subscription.
        /// </summary>
        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
            m_PositioningBehaviour = m_Config.GetBehaviour<IPositioningBehaviour>();
            m_Children = new List<IVirtualScrollItemMetaData>();
            m_ClampBehaviour = m_Config.GetBehaviour<IClampBehaviour>();
            var lContainer = new GameObject("Container", typeof(RectTransform));
            m_ContainerTransform = (RectTransform) lContainer.transform;
            // SetParent without a second argument keeps the world position, so the next two lines
            // reset the local position to zero and the scale to one afterwards.
            m_ContainerTransform.SetParent(m_Config.MaskTransform);
            m_ContainerTransform.localPosition = Vector3.zero;
            m_ContainerTransform.localScale = Vector3.one;
            // From here on, every positioning change recomputes the Max bounds; OnDestroy removes
            // this handler.
            m_PositioningBehaviour.PositioningChanged += UpdateMaxBounds;
        }

        /// <summary>
        /// Clears all three events first so that no listener hears the teardown. It then detaches
        /// from positioning and drops its references. The child list goes to the Destroy extension
        /// with a callback that removes each child's pending OnTargetSet handler, and base cleanup
        /// runs last.
        /// </summary>
        protected void OnDestroy()
        {
            BoundChanged = null;
            PositionChanged = null;
            StopMovingRequested = null;

            // The field is null when Init never ran, so the check avoids unsubscribing through
            // null.
            if (m_PositioningBehaviour.IsNotNullExt())
            {
                m_PositioningBehaviour.PositioningChanged -= UpdateMaxBounds;
            }

            m_PositioningBehaviour = null;
            m_Config = null;
            m_ItemList = null;
            m_ContainerTransform = null;
            m_FirstChild = null;
            m_LastChild = null;
            m_ClampBehaviour = null;
            m_Children.Destroy(a => { a.OnTargetSet -= AddChild_Internal; });
            m_Children = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Translate moves the container, then the clamped local position is written back as the
        /// local position.
        /// </summary>
        public virtual void Translate(Vector3 aTranslation)
        {
            // Transform.Translate defaults to Space.Self, so the offset follows the container's
            // own axes; the clamp then works on the resulting local position.
            m_ContainerTransform.Translate(aTranslation);
            // Whatever Clamp returns replaces the moved position, so PositionChanged listeners
            // read the clamped value.
            LocalPosition = m_ClampBehaviour.Clamp(m_ContainerTransform.localPosition);
            PositionChanged.SafeInvokeExt();
        }

        public virtual void TranslateWithoutEvent(Vector3 aTranslation)
        {
            // Same move and clamp as Translate, but PositionChanged is not raised, so anything
            // kept in sync by that event has to be updated by the caller.
            m_ContainerTransform.Translate(aTranslation);
            LocalPosition = m_ClampBehaviour.Clamp(m_ContainerTransform.localPosition);
        }

        /// <summary>
        /// Leaves the transform untouched; it only raises StopMovingRequested.
        /// </summary>
        public void StopMoving()
        {
            StopMovingRequested.SafeInvokeExt();
        }

        /// <summary>
        /// The absolute counterpart of Translate: the target is clamped and assigned directly with
        /// no Transform.Translate step, and then PositionChanged fires.
        /// </summary>
        public virtual void TranslateTo(Vector3 aPosition)
        {
            LocalPosition = m_ClampBehaviour.Clamp(aPosition);
            PositionChanged.SafeInvokeExt();
        }

        public virtual void TranslateToWithoutEvent(Vector3 aPosition)
        {
            LocalPosition = m_ClampBehaviour.Clamp(aPosition);
        }

        /// <summary>
        /// Registers a record and parents its rendered target now if there is one, or defers that
        /// until OnTargetSet fires. Either way the size and extents are marked dirty, so the next
        /// read of Top, Height or FirstItem rescans. Adding the same record twice stores it twice,
        /// and RemoveChild then removes only one copy.
        /// </summary>
        public virtual void AddChild(IVirtualScrollItemMetaData aChild)
        {
            m_Children.Add(aChild);

            if (aChild.Target.IsNotNullExt())
            {
                AddChild_Internal(aChild);
            }
            else
            {
                // The handler unsubscribes itself on its first call, so a late target is parented
                // only once per AddChild.
                aChild.OnTargetSet += AddChild_Internal;
            }

            InvalidateSize();
            InvalidateExtentItems();
        }

        /// <summary>
        /// Drops the pending handler first, so a removed record whose target arrives later is not
        /// parented into this container. An already parented target is left where it is.
        /// </summary>
        public virtual void RemoveChild(IVirtualScrollItemMetaData aChild)
        {
            aChild.OnTargetSet -= AddChild_Internal;
            m_Children.Remove(aChild);
            InvalidateSize();
            InvalidateExtentItems();
        }

        public void SetAnchorPoint(UGUIAnchorPointEnum aAnchorPoint)
        {
            SetAnchorPoint(UGUIAnchorPoint.Min(aAnchorPoint), UGUIAnchorPoint.Max(aAnchorPoint));
        }

        public void SetAnchorPoint(Vector2 aMin, Vector2 aMax)
        {
            // Writes the anchors directly; Unity keeps anchoredPosition and sizeDelta, so the
            // container's rect can move when its anchors change.
            m_ContainerTransform.anchorMin = aMin;
            m_ContainerTransform.anchorMax = aMax;
        }

        /// <summary>
        /// Only raises a flag; the recalculation waits for the next property read.
        /// </summary>
        protected virtual void InvalidateSize()
        {
            m_InvalidSize = true;
        }

        protected virtual void InvalidateExtentItems()
        {
            m_InvalidExtentChildren = true;
        }

        /// <summary>
        /// Recomputes the bounds of the whole list from list element 0 and element Count - 1, not
        /// from the current children. Example: filling top to bottom with the first item's Top at 0
        /// and the last item's Bottom at -150 gives MaxTop 0, MaxBottom -150 and MaxHeight 150.
        /// </summary>
        protected virtual void UpdateMaxBounds()
        {
            // Marks the child size dirty even when the Max bounds turn out unchanged, so Top,
            // Height and the rest recompute on their next read.
            InvalidateSize();

            if (m_ItemList.Count == 0)
            {
                // An empty list collapses every Max bound to zero, which makes MaxHeight and
                // MaxWidth 0.
                SetMaxBounds(0, 0, 0, 0);
                return;
            }

            var lFirstItem = m_ItemList[0];
            var lLastItem = m_ItemList[m_ItemList.Count - 1];

            // Any FillDirection value not listed below leaves the Max bounds untouched.
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    SetMaxBounds(lFirstItem.Top, lLastItem.Bottom, lFirstItem.Left, lLastItem.Right);
                    break;
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    SetMaxBounds(lLastItem.Top, lFirstItem.Bottom, lLastItem.Left, lFirstItem.Right);
                    break;
            }
        }

        /// <summary>
        /// Raises BoundChanged only when at least one of the four values differs by exact float
        /// comparison, so repeated passes over an identical layout stay silent.
        /// </summary>
        protected virtual void SetMaxBounds(float aMaxTop, float aMaxBottom, float aMaxLeft, float aMaxRight)
        {
            if (MaxTop == aMaxTop && MaxBottom == aMaxBottom && MaxLeft == aMaxLeft && MaxRight == aMaxRight) return;

            MaxTop = aMaxTop;
            MaxBottom = aMaxBottom;
            MaxLeft = aMaxLeft;
            MaxRight = aMaxRight;

            BoundChanged.SafeInvokeExt();
        }

        /// <summary>
        /// Runs either directly from AddChild or as the OnTargetSet handler. It unsubscribes first,
        /// then parents the rendered target under the container and places it at the record's
        /// Position.
        /// </summary>
        protected virtual void AddChild_Internal(IVirtualScrollItemMetaData aChild)
        {
            aChild.OnTargetSet -= AddChild_Internal;
            aChild.Target.SetParent(m_ContainerTransform);
            aChild.Target.UpdatePosition(aChild.Position);
        }

        /// <summary>
        /// Top and Left come from the lowest-Index child, and Bottom and Right from the highest.
        /// Example: a first child with Top 0 and Left 10 and a last child with Bottom -200 and
        /// Right 310 give Height 200 and Width 300.
        /// </summary>
        protected virtual void RecalculateSize()
        {
            if (m_InvalidExtentChildren)
            {
                FindExtentChildren();
            }

            // Null extents mean there are no children, so the old cached edges are kept and the
            // size stays marked dirty.
            if (m_FirstChild.IsNullExt() || m_LastChild.IsNullExt())
            {
                return;
            }

            m_Top = m_FirstChild.Top;
            m_Left = m_FirstChild.Left;
            m_Bottom = m_LastChild.Bottom;
            m_Right = m_LastChild.Right;
            m_Height = m_Top - m_Bottom;
            m_Width = m_Right - m_Left;
            m_InvalidSize = false;
        }

        /// <summary>
        /// A linear scan for the smallest and largest Index, seeded with element 0. Example:
        /// children added with indexes 5, 3 and 8 give first 3 and last 8, and ties keep the
        /// earlier child. With no children both become null, and the flag is cleared either way.
        /// </summary>
        protected virtual void FindExtentChildren()
        {
            m_FirstChild = (m_Children.Count > 0) ? m_Children[0] : null;
            m_LastChild = (m_Children.Count > 0) ? m_Children[0] : null;

            if (m_FirstChild.IsNotNullExt() && m_LastChild.IsNotNullExt())
            {
                for (var lIndex = 1; lIndex < m_Children.Count; lIndex++)
                {
                    if ((m_Children[lIndex].Index < m_FirstChild.Index))
                    {
                        m_FirstChild = m_Children[lIndex];
                    }

                    if ((m_Children[lIndex].Index > m_LastChild.Index))
                    {
                        m_LastChild = m_Children[lIndex];
                    }
                }
            }

            m_InvalidExtentChildren = false;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Set only through SetMaxBounds, and 0 until the first positioning change.
        /// </summary>
        public virtual float MaxTop { get; private set; }
        public virtual float MaxBottom { get; private set; }
        public virtual float MaxRight { get; private set; }
        public virtual float MaxLeft { get; private set; }

        /// <summary>
        /// Reads and writes the container transform directly; only this class and its subclasses
        /// can set it, and the movement methods clamp before they do.
        /// </summary>
        public virtual Vector3 LocalPosition
        {
            get { return m_ContainerTransform.localPosition; }
            protected set { m_ContainerTransform.localPosition = value; }
        }

        /// <summary>
        /// Returns 0 without a scan when there are no children; otherwise it recalculates if the
        /// size is dirty and returns the cached value. Top, Bottom, Left and Right follow the same
        /// pattern.
        /// </summary>
        public virtual float Height
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Height;
            }
        }

        /// <summary>
        /// Width uses the visible children, like Height.
        /// </summary>
        public virtual float Width
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Width;
            }
        }

        /// <summary>
        /// Unlike Height, this ignores the current children and uses the Max bounds.
        /// </summary>
        public virtual float MaxHeight
        {
            get { return MaxTop - MaxBottom; }
        }

        public virtual float MaxWidth
        {
            get { return MaxRight - MaxLeft; }
        }

        public RectTransform RectTransform
        {
            get { return m_ContainerTransform; }
        }

        public virtual float Top
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Top;
            }
        }

        public virtual float Bottom
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Bottom;
            }
        }

        public virtual float Right
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Right;
            }
        }

        public virtual float Left
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0;
                }

                if (m_InvalidSize)
                {
                    RecalculateSize();
                }

                return m_Left;
            }
        }

        /// <summary>
        /// The child-space Top shifted by the container's local y, which gives the parent-space
        /// edge under the unit scale that Init sets. Example: Top 0 with LocalPosition.y 120 gives
        /// 120.
        /// </summary>
        public virtual float CurrentTop
        {
            get { return Top + LocalPosition.y; }
        }

        public virtual float CurrentBottom
        {
            get { return Bottom + LocalPosition.y; }
        }

        public virtual float CurrentRight
        {
            get { return Right + LocalPosition.x; }
        }

        public virtual float CurrentLeft
        {
            get { return Left + LocalPosition.x; }
        }

        /// <summary>
        /// Rescans only when the extents are dirty and ignores m_InvalidSize; it is null when there
        /// are no children.
        /// </summary>
        public virtual IVirtualScrollItemMetaData FirstItem
        {
            get
            {
                if (m_InvalidExtentChildren)
                {
                    FindExtentChildren();
                }

                return m_FirstChild;
            }
        }

        public virtual IVirtualScrollItemMetaData LastItem
        {
            get
            {
                if (m_InvalidExtentChildren)
                {
                    FindExtentChildren();
                }

                return m_LastChild;
            }
        }

        #endregion

        #region Event
        /// <summary>
        /// BoundChanged fires from SetMaxBounds on a real change, PositionChanged from Translate
        /// and TranslateTo, and StopMovingRequested from StopMoving; OnDestroy clears all three.
        /// </summary>
        public event Action BoundChanged;
        public event Action PositionChanged;
        public event Action StopMovingRequested;
        #endregion

        /// <summary>
        /// Built from MaxWidth and MaxHeight, so it reflects the span of the whole list rather than
        /// the children currently held.
        /// </summary>
        public Vector2 VirtualSize
        {
            get { return new Vector2(MaxWidth, MaxHeight); }
        }

        /// <summary>
        /// Returns the component's own GameObject, not the Container object created in Init.
        /// </summary>
        GameObject IVirtualScrollListItemContainer.gameObject
        {
            get { return base.gameObject; }
        }
    }
}
