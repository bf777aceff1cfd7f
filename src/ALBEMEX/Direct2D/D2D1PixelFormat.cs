using System;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// The DXGI format code (0 lets the target choose) followed by the alpha mode.
    /// </summary>
    struct D2D1PixelFormat : IEquatable<D2D1PixelFormat>
    {
        public readonly uint Format;

        public readonly D2D1AlphaMode AlphaMode;

        public D2D1PixelFormat(uint format, D2D1AlphaMode alphaMode)
        {
            Format = format;
            AlphaMode = alphaMode;
        }

        public static bool operator ==(D2D1PixelFormat left, D2D1PixelFormat right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(D2D1PixelFormat left, D2D1PixelFormat right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[D2D1PixelFormat] {0}; {1}", Format, AlphaMode);
        }

        public override bool Equals(object obj)
        {
            return (obj is D2D1PixelFormat) && Equals((D2D1PixelFormat)obj);
        }

        public bool Equals(D2D1PixelFormat other)
        {
            return (Format == other.Format) && (AlphaMode == other.AlphaMode);
        }

        public override int GetHashCode()
        {
            return Format.GetHashCode() + AlphaMode.GetHashCode();
        }
    }
}
