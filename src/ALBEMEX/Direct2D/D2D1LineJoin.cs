/*
 * Four line join styles, numbered 0 to 3 in declaration order, with Miter first.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1LineJoin
    {
        Miter,
        Bevel,
        Round,
        MiterOrBevel
    }
}
