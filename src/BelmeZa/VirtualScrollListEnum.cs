/*
 * Groups the enums for fill direction, scroll axis, item display state and scroll targets;
 * AddDefaultComponents maps the four fill directions onto vertical or horizontal behaviours.
 */
namespace BelmeZa
{
    public class VirtualScrollListEnum
    {
        public enum EFillDirection
        {
            TopToBottom,
            BottomToTop,
            LeftToRight,
            RightToLeft
        }

        public enum EScrollDirection
        {
            Vertical,
            Horizontal
        }

        public enum EScrollItemInfoState
        {
            Hidden,
            Displayed,
            Loading
        }

        public enum EScrollTo
        {
            Top,
            Bottom,
            Left,
            Right,
            Custom
        }
    }
}
