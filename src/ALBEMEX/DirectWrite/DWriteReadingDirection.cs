/*
 * Reading directions numbered 0 to 3, where LeftToRight is 0 and TopToBottom is 2.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteReadingDirection
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }
}
