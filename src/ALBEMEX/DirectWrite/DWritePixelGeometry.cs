/*
 * Pixel geometries by declaration position, where Flat is 0, Rgb is 1 and Bgr is 2.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWritePixelGeometry
    {
        Flat,
        Rgb,
        Bgr
    }
}
