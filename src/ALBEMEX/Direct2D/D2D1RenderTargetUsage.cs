/*
 * Usage values 1 and 2 are distinct bits that can be OR-combined, and None is zero.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1RenderTargetUsage
    {
        None = 0,
        ForceBitmapRemoting = 1,
        GdiCompatible = 2,
    }
}
