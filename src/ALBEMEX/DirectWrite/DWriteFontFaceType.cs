/*
 * Font face formats numbered 0 to 7 by position, so Unknown is 6 and RawCff is 7.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteFontFaceType
    {
        Cff,
        Truetype,
        TruetypeCollection,
        Type1,
        Vector,
        Bitmap,
        Unknown,
        RawCff
    }
}
