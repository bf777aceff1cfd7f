using System;
using System.Runtime.InteropServices;
using ALBEMEX.Direct2D;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// One face of a font file. Slots 8, 10, 11 and 14 are GetMetrics, GetDesignGlyphMetrics,
    /// GetGlyphIndices and GetGlyphRunOutline of the native font face interface. Arrays are pinned
    /// for the length of each call.
    /// </summary>
    [Guid("5f49804d-7024-4d43-bfa9-d25984f53849")]
    class DWriteFontFace : ComObject
    {
        public DWriteFontFace(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        public unsafe DWriteFontMetrics GetMetrics()
        {
            DWriteFontMetrics metrics;
            NativeHelper.CalliVoid(8, _nativePointer, &metrics);
            return metrics;
        }

        public unsafe DWriteGlyphMetrics[] GetDesignGlyphMetrics(ushort[] glyphIndices, bool isSideways)
        {
            var metrics = new DWriteGlyphMetrics[glyphIndices.Length];
            fixed (ushort* indicesPointer = glyphIndices)
            fixed (DWriteGlyphMetrics* metricsPointer = metrics)
            {
                ((HRESULT)NativeHelper.CalliInt32(10, _nativePointer, indicesPointer, glyphIndices.Length,
                    metricsPointer, isSideways ? 1 : 0)).CheckError();
            }
            return metrics;
        }

        /// <summary>
        /// One glyph index for each code point; a code point the font lacks gives 0.
        /// </summary>
        public unsafe ushort[] GetGlyphIndices(uint[] codePoints)
        {
            var glyphIndices = new ushort[codePoints.Length];
            fixed (uint* codePointsPointer = codePoints)
            fixed (ushort* indicesPointer = glyphIndices)
            {
                ((HRESULT)NativeHelper.CalliInt32(11, _nativePointer, codePointsPointer, codePoints.Length,
                    indicesPointer)).CheckError();
            }
            return glyphIndices;
        }

        /// <summary>
        /// Writes the outlines of the glyphs, at emSize, into the geometry sink. Null advances and
        /// offsets take the font's own; each offset is an advance and an ascender offset.
        /// </summary>
        public unsafe void GetGlyphRunOutline(float emSize, ushort[] glyphIndices, float[] glyphAdvances,
            Vector2f[] glyphOffsets, bool isSideways, bool isRightToLeft, D2D1GeometrySink geometrySink)
        {
            var sinkPointer = geometrySink == null ? IntPtr.Zero : geometrySink.NativePointer;
            fixed (ushort* indicesPointer = glyphIndices)
            fixed (float* advancesPointer = glyphAdvances)
            fixed (Vector2f* offsetsPointer = glyphOffsets)
            {
                ((HRESULT)NativeHelper.CalliInt32(14, _nativePointer, emSize, indicesPointer, advancesPointer,
                    offsetsPointer, glyphIndices.Length, isSideways ? 1 : 0, isRightToLeft ? 1 : 0,
                    (void*)sinkPointer)).CheckError();
            }
        }
    }
}
