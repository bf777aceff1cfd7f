/*
 * Bundles a window handle, a pixel size and present options into an immutable value with
 * field-by-field equality; the two-argument constructor sets present options to None.
 */
using System;

namespace ALBEMEX.Direct2D
{
  struct D2D1HwndRenderTargetProperties : IEquatable<D2D1HwndRenderTargetProperties>
  {
    public readonly IntPtr Hwnd;
    public readonly Vector2u PixelSize;
    public readonly D2D1PresentOptions PresentOptions;

    public D2D1HwndRenderTargetProperties(IntPtr hwnd, Vector2u size)
      : this(hwnd, size, D2D1PresentOptions.None) { }
    public D2D1HwndRenderTargetProperties(IntPtr hwnd, Vector2u size, D2D1PresentOptions presentOptions)
    {
      this.Hwnd = hwnd;
      this.PixelSize = size;
      this.PresentOptions = presentOptions;
    }

    public static bool operator ==(D2D1HwndRenderTargetProperties left, D2D1HwndRenderTargetProperties right)
    {
      return left.Equals(right);
    }
    public static bool operator !=(D2D1HwndRenderTargetProperties left, D2D1HwndRenderTargetProperties right)
    {
      return !left.Equals(right);
    }
    public override string ToString()
    {
      return string.Format("[D2D1HwndRenderTargetProperties] {0}; {1}; {2}", this.Hwnd, this.PixelSize, this.PresentOptions);
    }

    public override bool Equals(object obj)
    {
      // A null or a boxed value of another type gives false before the unboxing cast is reached.
      return obj is D2D1HwndRenderTargetProperties && this.Equals((D2D1HwndRenderTargetProperties)obj);
    }
    public bool Equals(D2D1HwndRenderTargetProperties other)
    {
      return this.Hwnd == other.Hwnd && this.PixelSize == other.PixelSize && this.PresentOptions == other.PresentOptions;
    }
    public override int GetHashCode()
    {
      // Adding the three field hashes keeps equal values hashing alike, since Equals compares
      // exactly these three fields; the sum wraps around rather than throwing under the default
      // unchecked context.
      return this.Hwnd.GetHashCode() + this.PixelSize.GetHashCode() + this.PresentOptions.GetHashCode();
    }
  }
}
