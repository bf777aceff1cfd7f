/*
 * Render target kinds, where Default is 0, Software is 1 and Hardware is 2 by position.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1RenderTargetType
    {
        Default,
        Software,
        Hardware
    }
}
