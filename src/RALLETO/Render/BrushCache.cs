/*
 * Caches one solid-color brush per packed ARGB integer for a render target. Brushes are created on
 * first request and all are disposed when the target changes or is unloaded. Load must run before
 * GetBrush, because new brushes are created from the stored target.
 */
using System.Collections.Generic;
using System.Linq;
using ALBEMEX;
using ALBEMEX.Direct2D;

namespace RALLETO.Render
{
    internal class BrushCache
    {
        private readonly Dictionary<int, D2D1SolidColorBrush> _brushCache = new Dictionary<int, D2D1SolidColorBrush>();
        private D2D1HwndRenderTarget _renderTarget;

        public void Load(D2D1HwndRenderTarget renderTarget)
        {
            Unload();
            _renderTarget = renderTarget;
        }

        public void Unload()
        {
            // Keys are copied first, because removing entries while enumerating the dictionary
            // would throw.
            var keys = _brushCache.Keys.ToArray();
            foreach (var key in keys)
            {
                var brush = _brushCache[key];
                _brushCache.Remove(key);
                brush.Dispose();
            }
            _renderTarget = null;
        }

        public D2D1SolidColorBrush GetBrush(int color)
        {
            if (_brushCache.ContainsKey(color))
                return _brushCache[color];
            var inv255 = 1 / 255f;
            // Unpacks 0xAARRGGBB into channels from 0 to 1: 0x80FF0000 gives a ≈ 0.502, r = 1 and
            // g = b = 0. Masking with 0xFF discards the sign bits that >> spreads on negative
            // values.
            var a = ((color >> 24) & 0xFF) * inv255;
            var r = ((color >> 16) & 0xFF) * inv255;
            var g = ((color >> 8) & 0xFF) * inv255;
            var b = (color & 0xFF) * inv255;
            Color dxcolor = new Color(r, g, b, a);
            // Translucent colors get explicit brush properties with opacity 1 and the identity
            // transform.
            if (a != 1)
            {
                var brushProperties = new D2D1BrushProperties(1, Matrix3x2.Identity);
                var brush = _renderTarget.CreateSolidColorBrush(dxcolor, brushProperties);
                _brushCache[color] = brush;
                return brush;
            }
            else
            {
                var brush = _renderTarget.CreateSolidColorBrush(dxcolor);
                _brushCache[color] = brush;
                return brush;
            }
        }

        public D2D1SolidColorBrush GetBrush(Color color)
        {
            // Packs the float channels into the same keys as the integer overload, truncating each
            // product: an alpha of 0.5 gives 127. Opaque red maps to 0xFFFF0000 and shares a cache
            // entry with the integer form of that value.
            int colorInt = ((int)(color.A * 255) << 24) | ((int)(color.R * 255) << 16) | ((int)(color.G * 255) << 8) |
                (int)(color.B * 255);
            D2D1SolidColorBrush brush;
            if (_brushCache.ContainsKey(colorInt))
                return _brushCache[colorInt];
            if (color.A != 1)
            {
                var brushProperties = new D2D1BrushProperties(1, Matrix3x2.Identity);
                brush = _renderTarget.CreateSolidColorBrush(color, brushProperties);
                _brushCache[colorInt] = brush;
                return brush;
            }
            else
            {
                brush = _renderTarget.CreateSolidColorBrush(color);
                _brushCache[colorInt] = brush;
                return brush;
            }
        }
    }
}
