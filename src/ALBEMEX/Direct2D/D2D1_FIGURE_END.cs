/*
 * Figure end modes, where OPEN is 0 and CLOSED is 1; reordering the members would swap those
 * values.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1_FIGURE_END
    {
        OPEN,
        CLOSED
    }
}
