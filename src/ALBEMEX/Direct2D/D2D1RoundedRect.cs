/*
 * Immutable rectangle with separate X and Y corner radii, compared field by field through Equals
 * and the == and != operators.
 */
using System;

namespace ALBEMEX.Direct2D
{
    struct D2D1RoundedRect : IEquatable<D2D1RoundedRect>
    {
        public readonly Rectangle2f Rect;
        public readonly float RadiusX;
        public readonly float RadiusY;

        public D2D1RoundedRect(Rectangle2f rect, float radiusX, float radiusY)
        {
            Rect = rect;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        /// <summary>
        /// Uses one radius for both axes, so each corner is a circular arc rather than an
        /// elliptical one.
        /// </summary>
        public D2D1RoundedRect(Rectangle2f rect, float radius)
        {
            Rect = rect;
            RadiusX = radius;
            RadiusY = radius;
        }

        public static bool operator ==(D2D1RoundedRect left, D2D1RoundedRect right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(D2D1RoundedRect left, D2D1RoundedRect right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[D2D1RoundedRect] {0}; {1}; {2}", Rect, RadiusX, RadiusY);
        }

        public override bool Equals(object obj)
        {
            return obj is D2D1RoundedRect && ((D2D1RoundedRect)obj).Equals(this);
        }

        public bool Equals(D2D1RoundedRect other)
        {
            return Rect == other.Rect && RadiusX == other.RadiusX && RadiusY == other.RadiusY;
        }

        public override int GetHashCode()
        {
            // Adds the three field hashes, so swapping RadiusX and RadiusY keeps the same hash
            // even though Equals tells the two values apart.
            return Rect.GetHashCode() + RadiusX.GetHashCode() + RadiusY.GetHashCode();
        }
    }
}
