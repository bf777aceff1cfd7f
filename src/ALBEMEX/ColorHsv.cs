/*
 * Holds a color as hue, saturation and value floats and converts it to and from the RGB Color
 * type. ToRgb places the hue in one of six 60-degree sectors and builds the channels from V and S.
 * FromRgb takes V from the largest channel, S from the spread between channels, and H from which
 * channel is largest. Equals compares all three floats exactly, and the == and != operators go
 * through it.
 */
using System;
using System.Diagnostics;

namespace ALBEMEX
{
    [DebuggerDisplay("H:{H} S:{S} V:{V}")]
    struct ColorHsv : IEquatable<ColorHsv>
    {
        public readonly float H, S, V;

        public ColorHsv(float h, float s, float v)
        {
            H = h;
            S = s;
            V = v;
        }

        public override bool Equals(object obj)
        {
            return obj is ColorHsv && ((ColorHsv)obj).Equals(this);
        }

        public bool Equals(ColorHsv other)
        {
            return H == other.H && S == other.S && V == other.V;
        }

        public override int GetHashCode()
        {
            // Rotates S's hash by 13 bits and V's by 26 before the XOR, so the three components
            // land in different bit positions instead of combining in place.
            return H.GetHashCode() ^ (S.GetHashCode() << 13 | (int)((uint)S.GetHashCode() >> 19)) ^ (V.GetHashCode() << 26 | (int)((uint)V.GetHashCode() >> 6));
        }

        public static bool operator ==(ColorHsv c1, ColorHsv c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(ColorHsv c1, ColorHsv c2)
        {
            return !c1.Equals(c2);
        }

        public override string ToString()
        {
            return string.Format("[HSV] {0}; {1}; {2}", H, S, V);
        }

        public Color ToRgb()
        {
            float h = H;
            float s = S;
            float v = V;

            // Zero saturation is a gray, where all channels equal V and the hue is ignored. This
            // also covers the H=-1 that FromRgb gives for black.
            if (s == 0f)
                return new Color(v, v, v);

            // Splits the hue into a 60-degree sector i from 0 to 5 and a fraction f within it. For
            // example, H=150 gives i=2 and f=0.5, and H=360 wraps to i=0 and f=0.
            h = (h % 360f) / 60f;
            var i = (int)Math.Floor(h);
            var f = h - i;

            // For H=150, S=1, V=1 these give p=0, q=0.5 and t=0.5, and sector 2 returns Color(0,
            // 1, 0.5).
            var p = v * (1f - s);
            var q = v * (1f - s * f);
            var t = v * (1f - s * (1f - f));

            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                // Covers sector 5 and any value outside 0 to 4, such as a negative hue.
                default: return new Color(v, p, q);
            }
        }

        public static ColorHsv FromRgb(float r, float g, float b)
        {
            var min = r < g ? (r < b ? r : b) : (g < b ? g : b);
            var max = r > g ? (r > b ? r : b) : (g > b ? g : b);

            // When all channels are zero (black), this returns H=-1, S=0, V=0 before the divisions
            // below by max and by delta, which would both be zero.
            if (max == 0f)
                return new ColorHsv(-1, 0, max);

            var delta = max - min;
            var v = max;
            var s = delta / max;
            // Computes the hue in sector units from the largest channel: red gives -1 to 1, green
            // 1 to 3 and blue 3 to 5. For r=1, g=0.5, b=0 this is 0.5, so H=30.
            var h = r == max ? (g - b) / delta : (g == max ? 2 + (b - r) / delta : 4 + (r - g) / delta);
            h = h * 60f;
            // Moves negative hues into 0 to 360. For example, r=1, g=0, b=0.5 gives -30 and then
            // 330.
            h = h < 0f ? h + 360f : h;

            return new ColorHsv(h, s, v);
        }

        public static ColorHsv FromRgb(Color v)
        {
            return FromRgb(v.R, v.G, v.B);
        }
    }
}
