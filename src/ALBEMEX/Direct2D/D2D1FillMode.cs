/*
 * Two geometry fill rules, where Alternate is 0 and Winding is 1 by declaration order.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1FillMode
    {
        Alternate,
        Winding
    }
}
