using BelmeZa;
using UnityEngine.EventSystems;

namespace Allalor.ConMan.Superfans
{
    /// <summary>
    /// One superfan of the combat assignment popup's scroll list: reports a press, a tap (a click
    /// that was not a drag) and a drag of the superfan to its entry's handlers.
    /// </summary>
    public class SuperfanSelectionEntry : VirtualScrollItem, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private SuperfanSelectionEntryData mEntryData;

        private bool mIsDragging;

        public Superfan Superfan
        {
            get { return mEntryData.Superfan; }
        }

        public override void UnPool(IVirtualScrollItemMetaData aMetaData)
        {
            base.UnPool(aMetaData);
            mEntryData = (SuperfanSelectionEntryData)aMetaData.Entry.Data;
        }

        public void OnPointerDown(PointerEventData aEventData)
        {
            mEntryData.ButtonPressed(mEntryData.Superfan);
        }

        public void OnPointerClick(PointerEventData aEventData)
        {
            if (mIsDragging)
                return;
            mEntryData.ButtonTapped(mEntryData.Superfan);
        }

        public void OnBeginDrag(PointerEventData aEventData)
        {
            mIsDragging = true;
            mEntryData.ButtonBeginDragging(mEntryData.Superfan, aEventData);
        }

        public void OnDrag(PointerEventData aEventData)
        {
            mEntryData.ButtonContinueDragging(mEntryData.Superfan, aEventData);
        }

        public void OnEndDrag(PointerEventData aEventData)
        {
            mIsDragging = false;
            mEntryData.ButtonEndDragging(mEntryData.Superfan, aEventData);
        }
    }
}
