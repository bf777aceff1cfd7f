using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Font-wide metrics in design units. Field order and types follow the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct DWriteFontMetrics : IEquatable<DWriteFontMetrics>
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

        public static bool operator ==(DWriteFontMetrics left, DWriteFontMetrics right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DWriteFontMetrics left, DWriteFontMetrics right)
        {
            return !left.Equals(right);
        }

        public override bool Equals(object obj)
        {
            return (obj is DWriteFontMetrics) && Equals((DWriteFontMetrics)obj);
        }

        public bool Equals(DWriteFontMetrics other)
        {
            return DesignUnitsPerEm == other.DesignUnitsPerEm && Ascent == other.Ascent && Descent == other.Descent &&
                   LineGap == other.LineGap && CapHeight == other.CapHeight && XHeight == other.XHeight &&
                   UnderlinePosition == other.UnderlinePosition && UnderlineThickness == other.UnderlineThickness &&
                   StrikethroughPosition == other.StrikethroughPosition &&
                   StrikethroughThickness == other.StrikethroughThickness;
        }

        public override int GetHashCode()
        {
            return DesignUnitsPerEm + Ascent + Descent + LineGap + CapHeight + XHeight + UnderlinePosition +
                   UnderlineThickness + StrikethroughPosition + StrikethroughThickness;
        }
    }

    /// <summary>
    /// Metrics of one glyph in design units. Field order and types follow the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct DWriteGlyphMetrics : IEquatable<DWriteGlyphMetrics>
    {
        public readonly int LeftSideBearing;
        public readonly uint AdvanceWidth;
        public readonly int RightSideBearing;
        public readonly int TopSideBearing;
        public readonly uint AdvanceHeight;
        public readonly int BottomSideBearing;
        public readonly int VerticalOriginY;

        public static bool operator ==(DWriteGlyphMetrics left, DWriteGlyphMetrics right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DWriteGlyphMetrics left, DWriteGlyphMetrics right)
        {
            return !left.Equals(right);
        }

        public override bool Equals(object obj)
        {
            return (obj is DWriteGlyphMetrics) && Equals((DWriteGlyphMetrics)obj);
        }

        public bool Equals(DWriteGlyphMetrics other)
        {
            return LeftSideBearing == other.LeftSideBearing && AdvanceWidth == other.AdvanceWidth &&
                   RightSideBearing == other.RightSideBearing && TopSideBearing == other.TopSideBearing &&
                   AdvanceHeight == other.AdvanceHeight && BottomSideBearing == other.BottomSideBearing &&
                   VerticalOriginY == other.VerticalOriginY;
        }

        public override int GetHashCode()
        {
            return LeftSideBearing + (int)AdvanceWidth + RightSideBearing + TopSideBearing + (int)AdvanceHeight +
                   BottomSideBearing + VerticalOriginY;
        }
    }
}
