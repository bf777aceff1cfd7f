using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// Four floats from 0 to 1 in R, G, B, A order, the layout of a native colour.
    /// </summary>
    [DebuggerDisplay("R:{R} G:{G} B:{B} A:{A}")]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Color
    {
        public readonly float R, G, B, A;

        public static readonly Color Black = new Color(0f, 0f, 0f);
        public static readonly Color White = new Color(1f, 1f, 1f);
        public static readonly Color Red = new Color(1f, 0f, 0f);
        public static readonly Color Green = new Color(0f, 1f, 0f);
        public static readonly Color Blue = new Color(0f, 0f, 1f);
        public static readonly Color Magenta = new Color(1f, 0f, 1f);

        /// <summary>
        /// An opaque colour.
        /// </summary>
        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        { }

        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Channels from 0 to 255; for example (128, 0, 0, 160) gives R 0.502 and A 0.627.
        /// </summary>
        public static Color FromR8G8B8A8(byte r, byte g, byte b, byte a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
