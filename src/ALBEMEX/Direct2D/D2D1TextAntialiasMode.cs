/*
 * Four text antialias modes with implicit values 0 to 3 that follow their position.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1TextAntialiasMode
    {
        Default,
        Cleartype,
        Grayscale,
        Aliased
    }
}
