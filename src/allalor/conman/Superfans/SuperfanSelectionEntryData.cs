using System;
using UnityEngine.EventSystems;

namespace Allalor.ConMan.Superfans
{
    /// <summary>
    /// Data of one superfan entry of the combat assignment popup's scroll list: the superfan shown
    /// and the handlers its button reports a press, a tap and a drag to.
    /// </summary>
    public class SuperfanSelectionEntryData
    {
        public Superfan Superfan;

        public Action<Superfan> ButtonPressed;
        public Action<Superfan> ButtonTapped;
        public Action<Superfan, PointerEventData> ButtonBeginDragging;
        public Action<Superfan, PointerEventData> ButtonContinueDragging;
        public Action<Superfan, PointerEventData> ButtonEndDragging;
    }
}
