/*
 * Measuring modes numbered 0 to 2 in declaration order, with Natural as 0.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteMeasuringMode
    {
        Natural,
        GdiClassic,
        GdiNatural
    }
}
