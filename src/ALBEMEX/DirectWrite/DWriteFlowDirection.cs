/*
 * Flow directions numbered 0 to 3 in declaration order, with TopToBottom as 0.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteFlowDirection
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    }
}
