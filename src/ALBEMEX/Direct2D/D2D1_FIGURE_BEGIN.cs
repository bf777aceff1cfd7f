/*
 * Figure start modes, where FILLED is 0 and HOLLOW is 1, set by declaration order.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1_FIGURE_BEGIN
    {
        FILLED,
        HOLLOW
    }
}
