/*
 * Immutable float rectangle stored as its left, top, right and bottom edges. It offers
 * open-interval point and overlap tests, an intersection that falls back to Empty, and exact value
 * equality.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// Sequential layout with 4-byte packing fixes the four floats in declared order with no
    /// padding.
    /// </summary>
    [DebuggerDisplay("{Left}; {Top}; {Right}; {Bottom}")]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Rectangle2f: IEquatable<Rectangle2f>
    {
        public readonly float Left;

        public readonly float Top;

        public readonly float Right;

        public readonly float Bottom;

        public static readonly Rectangle2f Empty = new Rectangle2f(0f, 0f, 0f, 0f);

        public Rectangle2f(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Contains(float x, float y)
        {
            // Edges are excluded: in (0,0,10,10) the point (0,5) is outside, while (5,5) is
            // inside.
            return (x > Left) && (x < Right) && (y > Top) && (y < Bottom);
        }

        public bool Intersects(Rectangle2f rect)
        {
            // Each difference is negative only when the rectangles overlap on that side. Touching
            // rectangles such as (0,0,10,10) and (10,0,20,10) give a = 0, so they do not
            // intersect.
            var a = rect.Left - Right;
            var b = rect.Top - Bottom;
            var c = Left - rect.Right;
            var d = Top - rect.Bottom;

            return (a < 0) && (b < 0) && (c < 0) && (d < 0);
        }

        public Rectangle2f GetIntersection(Rectangle2f rect)
        {
            var left = Math.Max(Left, rect.Left);
            var top = Math.Max(Top, rect.Top);
            var right = Math.Min(Right, rect.Right);
            var bottom = Math.Min(Bottom, rect.Bottom);

            // Example: (0,0,10,10) with (5,5,20,20) gives (5,5,10,10). Disjoint rectangles, or an
            // overlap of zero width or height, give Empty.
            return (left < right) && (top < bottom)
                ? new Rectangle2f(left, top, right, bottom)
                : Empty;
        }

        public override string ToString()
        {
            return string.Format("[Rectangle2f] {0}; {1}; {2}; {3}", Left, Top, Right, Bottom);
        }

        public override bool Equals(object obj)
        {
            return (obj is Rectangle2f) && Equals((Rectangle2f)obj);
        }

        public bool Equals(Rectangle2f other)
        {
            return
                (Left == other.Left) &&
                (Top == other.Top) &&
                (Right == other.Right) &&
                (Bottom == other.Bottom);
        }

        public override int GetHashCode()
        {
            // Summed hashes give equal rectangles equal hashes.
            return Left.GetHashCode() + Top.GetHashCode() + Right.GetHashCode() + Bottom.GetHashCode();
        }

        public static bool operator ==(Rectangle2f r1, Rectangle2f r2)
        {
            return r1.Equals(r2);
        }

        public static bool operator !=(Rectangle2f r1, Rectangle2f r2)
        {
            return !r1.Equals(r2);
        }
    }
}
