/*
 * Font styles by position, where Normal is 0, Oblique is 1 and Italic is 2.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteFontStyle
    {
        Normal,
        Oblique,
        Italic
    }
}
