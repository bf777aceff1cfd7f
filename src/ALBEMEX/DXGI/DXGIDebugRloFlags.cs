/*
 * Combinable bit flags; All sets all three bits (0x7).
 */
namespace ALBEMEX.DXGI
{
    enum DXGIDebugRloFlags
    {
        Summary = 0x1,
        Detail = 0x2,
        IgnoreInternal = 0x4,
        All = Summary | Detail | IgnoreInternal
    }
}
