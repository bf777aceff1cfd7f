/*
 * Immutable value describing an ellipse by its center and two radii, with value equality over all
 * three fields and a circle constructor that uses one radius for both.
 */
using System;

namespace ALBEMEX.Direct2D
{
    struct D2D1Ellipse : IEquatable<D2D1Ellipse>
    {
        public readonly Vector2f Point;

        public readonly float RadiusX;

        public readonly float RadiusY;

        public D2D1Ellipse(Vector2f center, float radiusX, float radiusY)
        {
            Point = center;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        /// <summary>
        /// Circle form: new D2D1Ellipse(c, 5) equals new D2D1Ellipse(c, 5, 5).
        /// </summary>
        public D2D1Ellipse(Vector2f center, float radius)
        {
            Point = center;
            RadiusX = radius;
            RadiusY = radius;
        }

        public static bool operator ==(D2D1Ellipse left, D2D1Ellipse right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(D2D1Ellipse left, D2D1Ellipse right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[D2D1Ellipse] {0}; {1}; {2}", Point, RadiusX, RadiusY);
        }

        public override bool Equals(object obj)
        {
            return (obj is D2D1Ellipse) && Equals((D2D1Ellipse)obj);
        }

        public bool Equals(D2D1Ellipse other)
        {
            // Comparison is exact with ==, so radii that differ only by rounding make the ellipses
            // unequal, and a NaN radius is unequal even to itself.
            return
                (Point == other.Point) &&
                (RadiusX == other.RadiusX) &&
                (RadiusY == other.RadiusY);
        }

        public override int GetHashCode()
        {
            // Summing the hashes gives equal ellipses equal hashes, which is what Dictionary and
            // HashSet rely on.
            return Point.GetHashCode() + RadiusX.GetHashCode() + RadiusY.GetHashCode();
        }
    }
}
