/*
 * Feature level choices whose nonzero members carry explicit hexadecimal values; Default is zero.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1FeatureLevel
    {
        Default = 0,
        Level_9 = 0x9100,
        Level_10 = 0xA000
    }
}
