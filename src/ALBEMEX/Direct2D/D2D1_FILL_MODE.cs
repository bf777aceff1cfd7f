/*
 * Fill rules, where ALTERNATE is 0 and WINDING is 1 by declaration order.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1_FILL_MODE
    {
        ALTERNATE,
        WINDING
    }
}
