/*
 * A reusable list item view backed by a RectTransform: UnPool binds it to a metadata object and
 * resizes it to that metadata's size, Pool unbinds it, and UpdatePosition moves it within its
 * parent. Destroy, also run from OnDestroy, only drops the metadata reference.
 */
using UnityEngine;

namespace BelmeZa
{
    /**
     * List item view.
     */
    public class VirtualScrollItem : UnityBehaviour, IDestroyable, IVirtualScrollItem
    {
        public bool m_IsDraggable;
        protected virtual RectTransform RectTransform
        {
            // The cast throws if this object's transform is not a RectTransform, so the item must
            // sit on a UI object.
            get{ return (RectTransform) transform; }
        }

        protected void OnDestroy()
        {
            Destroy();

            base.OnDestroy();
        }

        #region IDestroyable

        public void Destroy()
        {
            MetaData = null;
        }

        #endregion

        #region IVirtualScrollItem

        public IVirtualScrollItemMetaData MetaData { get; private set; }

        public virtual Vector2 Size
        {
            get
            {
                var rect = RectTransform.rect;
                return new Vector2(rect.width, RectTransform.rect.height);
            }
        }

        public virtual void UpdatePosition(Vector2 aPosition)
        {
            // The Vector2 becomes a local position with z set to 0.
            transform.localPosition = aPosition;
        }
        public virtual bool IsDraggable
        {
            get { return m_IsDraggable; }
        }


        public virtual void Pool()
        {
            MetaData = null;
        }

        public virtual void UnPool(IVirtualScrollItemMetaData aMetaData)
        {
            MetaData = aMetaData;
            RectTransform.sizeDelta = aMetaData.Size;
        }

        public virtual void SetParent(Transform aParent)
        {
            transform.SetParent(aParent, false);
        }

        Transform IVirtualScrollItem.transform
        {
            get { return transform;}
        }
        #endregion

    }
}
