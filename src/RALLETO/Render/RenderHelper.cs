using System;
using System.Linq;
using System.Diagnostics;
using ALBEMEX;
using ALBEMEX.DirectWrite;
using ALBEMEX.Direct2D;

namespace RALLETO.Render
{
    /// <summary>
    /// Helper functions to work with Direct2D and DirectWrite.
    /// </summary>
    class RenderHelper
    {
        /// <summary>
        /// Gets an array of integer indices for each glyph (typographical character) in the specified string. 
        /// </summary>
        /// <param name="fontFace">Font.</param>
        /// <param name="text">Input string.</param>
        /// <returns>The output glyph indices.</returns>
        public static ushort[] GetGlyphIndices(DWriteFontFace fontFace, string text)
        {
            // Each UTF-16 code unit becomes one code point, so characters outside the basic plane
            // are split into two surrogate values rather than combined.
            uint[] codePoints = text.ToCharArray().Select(arg => (uint)arg).ToArray();
            ushort[] glyphIndices = fontFace.GetGlyphIndices(codePoints);
            return glyphIndices;
        }

        /// <summary>
        /// Calculates advance of a string.
        /// </summary>
        /// <param name="fontFace">Font.</param>
        /// <param name="glyphIndices">Glyph indices.</param>
        /// <param name="emSize">Size of font.</param>
        /// <returns>Width of a string in pixels.</returns>
        public static float MeasureGlyphs(DWriteFontFace fontFace, ushort[] glyphIndices, float emSize)
        {
            // Design metrics are in font design units; the result is scaled by the font's units per
            // em.
            DWriteGlyphMetrics[] metrics = fontFace.GetDesignGlyphMetrics(glyphIndices, false);

            float advance = 0;
            for (int i = 0; i < metrics.Length; i++)
            {
                advance += metrics[i].AdvanceWidth;
            }

            // Example: total advance 2500 design units at emSize 12 and 1000 units per em gives
            // 2500 * 12 / 1000 = 30.
            return advance * emSize / fontFace.GetMetrics().DesignUnitsPerEm;
        }

        /// <summary>
        /// Calculates advance of a string. Height parameter isn't optimal (it's just the height of the
        /// highest glyph in the input), but it's reasonably accurate.
        /// </summary>
        /// <param name="fontFace">Font.</param>
        /// <param name="glyphIndices">Glyph indices.</param>
        /// <param name="emSize">Size of font.</param>
        /// <param name="size">Pixel size of the string (height = not optimal).</param>
        public static void MeasureGlyphs(DWriteFontFace fontFace, ushort[] glyphIndices, float emSize, out Vector2f size)
        {
            // Same scaling as the single-result overload; height is the largest vertical origin
            // among the glyphs, not a true bounding box.
            DWriteGlyphMetrics[] metrics = fontFace.GetDesignGlyphMetrics(glyphIndices, false);

            float advance = 0;
            float height = 0;
            for (int i = 0; i < metrics.Length; i++)
            {
                advance += metrics[i].AdvanceWidth;
                height = Math.Max(height, (float)metrics[i].VerticalOriginY);
            }

            // Example: emSize 20 at 1000 units per em gives a ratio of 0.02, so an advance of 1500
            // becomes 30.
            float ratio = emSize / fontFace.GetMetrics().DesignUnitsPerEm;
            size = new Vector2f(advance * ratio, height * ratio);
        }

        /// <summary>
        /// Creates Direct2D geometry object for specified glyphs.
        /// </summary>
        /// <param name="factory">Direct2D factory.</param>
        /// <param name="fontFace">Font.</param>
        /// <param name="glyphIndices">Glyph indices.</param>
        /// <param name="emSize">Font size.</param>
        /// <returns>Geometry object.</returns>
        public static D2D1PathGeometry CreateGlyphsGeometry(D2D1Factory factory, DWriteFontFace fontFace, ushort[] glyphIndices, float emSize)
        {
            // The sink must be closed before the geometry is used; the using block then releases
            // it.
            D2D1PathGeometry geometry = factory.CreatePathGeometry();
            using (var sink = geometry.Open())
            {
                fontFace.GetGlyphRunOutline(emSize, glyphIndices, null, null, false, false, sink);
                sink.Close();
            }
            return geometry;
        }

        /// <summary>
        /// Performs approximation of darker version of the specified color by making it 20% dimmer.
        /// </summary>
        /// <param name="color">Color to use.</param>
        /// <returns>Darker color.</returns>
        public static Color GetDarkenColor(Color color)
        {
            // Only brightness is scaled by 0.8; hue and saturation are kept.
            ColorHsv hsv = ColorHsv.FromRgb(color);
            hsv = new ColorHsv(hsv.H, hsv.S, hsv.V * 0.8f);
            return hsv.ToRgb();
        }
        
        /// <summary>
        /// Draws a circle as two ellipses - one is border, and another is fill inside.
        /// </summary>
        /// <param name="target">Render target.</param>
        /// <param name="brushCache">Brush cache.</param>
        /// <param name="center">Circle center.</param>
        /// <param name="radius">Circle radius.</param>
        /// <param name="color">Circle color.</param>
        public static void DrawCircle(D2D1HwndRenderTarget target, BrushCache brushCache, Vector2f center, float radius, Color color)
        {
            D2D1SolidColorBrush brush = brushCache.GetBrush(color);
            D2D1SolidColorBrush stroke = brushCache.GetBrush(GetDarkenColor(color));
            // Circles with radius under 16 get no border, only the fill.
            float stroke_size = radius < 16 ? 0 : 8;
            float radius_corrected = radius + 1; // +1 to cover antialiasing gap
            target.FillEllipse(new D2D1Ellipse(center, radius_corrected, radius_corrected), brush);
            if (stroke_size > 0)
            {
                // The border radius is pulled in by half the stroke width so the 8-pixel stroke
                // stays inside the filled ellipse. Example: radius 20 gives a fill radius of 21
                // and a stroke centred at 17.
                target.DrawEllipse(new D2D1Ellipse(center, radius_corrected - stroke_size / 2, radius_corrected - stroke_size / 2), stroke, stroke_size);
            }
        }

        /// <summary>
        /// Convenience method. 
        /// </summary>
        /// <param name="writeFactory">DirectWrite factory.</param>
        /// <param name="fileName">Input file path.</param>
        /// <returns>Font.</returns>
        public static DWriteFontFace LoadFontFaceFromFile(DWriteFactory writeFactory, string fileName)
        {
            DWriteFontFace fontFace;
            using (var fontFile = writeFactory.CreateFontFileReference(fileName))
            {
                // Trace.Assert only reports; execution continues into CreateFontFace even when the
                // reference is null.
                Trace.Assert(fontFile != null, "CreateFontFileReference failed: " + fileName);
                // Face index 0 is used, so only the first face of the file is loaded.
                fontFace = writeFactory.CreateFontFace(DWriteFontFaceType.Truetype, new[] { fontFile }, 0, DWriteFontSimulations.None);
            }
            return fontFace;
        }
        
        /// <summary>
        /// Renders a simple text in specified position.
        /// </summary>
        /// <param name="renderTarget">Render target.</param>
        /// <param name="factory">Direct2D factory.</param>
        /// <param name="brushCache">Brush cache.</param>
        /// <param name="fontFace">Font.</param>
        /// <param name="pos">Where to draw.</param>
        /// <param name="text">Text.</param>
        /// <param name="emSize">Font size.</param>
        /// <param name="color">Text color.</param>
        public static void DrawText(D2D1HwndRenderTarget renderTarget, D2D1Factory factory, BrushCache brushCache, DWriteFontFace fontFace, Vector2f pos, string text, float emSize, Color color)
        {
            // Converts design units to em fractions using the font's own units per em, as
            // MeasureGlyphs does.
            var converter = 1f / fontFace.GetMetrics().DesignUnitsPerEm;
            var vertical = (fontFace.GetMetrics().Ascent + fontFace.GetMetrics().Descent + fontFace.GetMetrics().LineGap) * converter;
            var strikethrough = fontFace.GetMetrics().StrikethroughPosition * converter;
            var oldTransform = renderTarget.GetTransform();
            var glyphIndices = RenderHelper.GetGlyphIndices(fontFace, text);

            float stringWidth = RenderHelper.MeasureGlyphs(fontFace, glyphIndices, emSize);
            float dy = vertical * emSize;
            float strikethroughPos = strikethrough * emSize;
            using (D2D1PathGeometry geometry = RenderHelper.CreateGlyphsGeometry(factory, fontFace, glyphIndices, emSize))
            {
                // Centres the text horizontally on pos and shifts it vertically by half the line
                // height minus the strikethrough offset, composed with the current transform.
                renderTarget.SetTransform(Matrix3x2.Translation(pos.X - stringWidth / 2, pos.Y + dy / 2 - strikethroughPos) * oldTransform);
                renderTarget.FillGeometry(geometry, brushCache.GetBrush(color));
            }
            // Restores the caller's transform so later drawing is not offset.
            renderTarget.SetTransform(oldTransform);
        }
    }
}
