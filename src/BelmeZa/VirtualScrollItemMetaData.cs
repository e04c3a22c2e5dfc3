/*
 * Holds the layout state of one list entry: its index, a size and centre position kept in a Rect,
 * a state value, and the item view bound to it, if any. Size changes raise SizeChanged with the
 * index, state changes raise StateChanged, and binding a view through SetTarget raises OnTargetSet
 * once the view has been resized through UnPool. Position changes are pushed straight to the bound
 * view, so the view follows the metadata while bound.
 */
using System;
using UnityEngine;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    public class VirtualScrollItemMetaData : IDestroyable, IVirtualScrollItemMetaData
    {
        public event Action<int> SizeChanged
        {
            add { this.sizeChanged = (Action<int>) Delegate.Combine(this.sizeChanged, value); }
            remove { this.sizeChanged = (Action<int>) Delegate.Remove(this.sizeChanged, value); }
        }

        public event Action<IVirtualScrollItemMetaData> StateChanged
        {
            add { this.stateChanged = (Action<IVirtualScrollItemMetaData>) Delegate.Combine(this.stateChanged, value); }
            remove { this.stateChanged = (Action<IVirtualScrollItemMetaData>) Delegate.Remove(this.stateChanged, value); }
        }

        public event Action<IVirtualScrollItemMetaData> OnTargetSet
        {
            add
            {
                this.onTargetSet = (Action<IVirtualScrollItemMetaData>) Delegate.Combine(this.onTargetSet, value);
            }
            remove
            {
                this.onTargetSet = (Action<IVirtualScrollItemMetaData>) Delegate.Remove(this.onTargetSet, value);
            }
        }

        public virtual IVirtualScrollItem Target { get; private set; }

        private Rect m_Bounds;

        public virtual IVirtualScrollEntry Entry { get; set; }

        public void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState)
        {
            // Setting the current state again does nothing, so StateChanged fires only for actual
            // changes.
            if (State == aState)
            {
                return;
            }

            State = aState;

            stateChanged.SafeInvokeExt(this);
        }

        #region IVirtualScrollItemMetaData

        public virtual Rect Bounds
        {
            get { return this.m_Bounds; }
        }

        public virtual int Index { get; set; }

        public virtual VirtualScrollListEnum.EScrollItemInfoState State { get; private set; }

        public virtual void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex)
        {
            Entry = aEntry;
            // Bounds are reset to zero before UpdateSize sets the size, and Index is assigned
            // first so the SizeChanged event reports the new index.
            m_Bounds = new Rect();
            Index = aIndex;
            UpdateSize(aSize);
        }

        public void Destroy()
        {
            // Subscribers to OnTargetSet and SizeChanged are dropped, and the bound view is
            // destroyed along with this metadata.
            onTargetSet = null;
            sizeChanged = null;

            if (Target.IsNotNullExt())
            {
                Target.Destroy();
            }

            Target = null;
            Entry = null;
        }

        /// <summary>
        /// Unlike the other Init, this leaves the size at zero and raises no SizeChanged.
        /// </summary>
        public virtual void Init(IVirtualScrollEntry aEntry, int aIndex)
        {
            Entry = aEntry;
            m_Bounds = new Rect();
            Index = aIndex;
        }

        public virtual void SetTarget(IVirtualScrollItem aTarget)
        {
            // Passing null unbinds the view and raises nothing; otherwise UnPool hands the view
            // this metadata and its size before OnTargetSet fires.
            Target = aTarget;

            if (Target.IsNullExt())
            {
                return;
            }

            Target.UnPool(this);

            this.onTargetSet.SafeInvokeExt(this);
        }

        public virtual void SetX(float aX)
        {
            SetPosition(aX, Bounds.position.y);
        }

        public virtual void SetY(float aY)
        {
            SetPosition(Bounds.position.x, aY);
        }

        public virtual void SetPosition(float aX, float aY)
        {
            // This is the only place in this class that moves the bound view, so a view set
            // through SetTarget keeps its old position until the next SetPosition, SetX or SetY.
            m_Bounds.position = new Vector2(aX, aY);

            if (Target.IsNotNullExt())
            {
                Target.UpdatePosition(Bounds.position);
            }
        }

        public virtual void UpdateSize(Vector2 aSize)
        {
            m_Bounds.size = aSize;

            sizeChanged.SafeInvokeExt(Index);
        }

        public virtual Vector2 Size
        {
            get { return Bounds.size; }
        }

        public virtual Vector2 Position
        {
            get { return Bounds.position; }
        }

        public virtual float Width
        {
            get { return this.Size.x; }
        }

        public virtual float HalfWidth
        {
            get { return Width * 0.5f; }
        }

        public virtual float Height
        {
            get { return Size.y; }
        }

        public virtual float HalfHeight
        {
            get { return Height * 0.5f; }
        }


        public virtual float Left
        {
            // The edges treat Bounds.position as the centre with y increasing upward: position
            // (100, 50) and size (40, 20) give Left 80, Right 120, Top 60 and Bottom 40.
            get { return Bounds.position.x - HalfWidth; }
        }

        public virtual float Right
        {
            get { return Bounds.position.x + HalfWidth; }
        }

        public virtual float Top
        {
            get { return Bounds.position.y + HalfHeight; }
        }

        public virtual float Bottom
        {
            get { return Bounds.position.y - HalfHeight; }
        }

        #endregion
        #region private var
        private Action<int> sizeChanged;
        private Action<IVirtualScrollItemMetaData> stateChanged;
        private Action<IVirtualScrollItemMetaData> onTargetSet;
        #endregion

        public virtual object Data
        {
            // Reads through Entry, so it throws a NullReferenceException when no entry is set, as
            // after Destroy.
            get { return Entry.Data; }
        }
    }
}
