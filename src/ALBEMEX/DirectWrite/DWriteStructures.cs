using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Font-wide metrics in design units. Field order and types follow the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct DWriteFontMetrics
    {
        public readonly ushort DesignUnitsPerEm;
        public readonly ushort Ascent;
        public readonly ushort Descent;
        public readonly short LineGap;
        public readonly ushort CapHeight;
        public readonly ushort XHeight;
        public readonly short UnderlinePosition;
        public readonly ushort UnderlineThickness;
        public readonly short StrikethroughPosition;
        public readonly ushort StrikethroughThickness;
    }

    /// <summary>
    /// Metrics of one glyph in design units. Field order and types follow the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct DWriteGlyphMetrics
    {
        public readonly int LeftSideBearing;
        public readonly uint AdvanceWidth;
        public readonly int RightSideBearing;
        public readonly int TopSideBearing;
        public readonly uint AdvanceHeight;
        public readonly int BottomSideBearing;
        public readonly int VerticalOriginY;
    }
}
