/*
 * Immutable value holding the seven settings that describe how a stroke is drawn: cap styles for
 * the line start, line end and dashes, the line join with its miter limit, and the dash style with
 * its offset. It offers value equality, hashing and a readable ToString.
 */
using System;

namespace ALBEMEX.Direct2D
{
    struct D2D1StrokeStyleProperties: IEquatable<D2D1StrokeStyleProperties>
    {
        public readonly D2D1CapStyle StartCap;

        public readonly D2D1CapStyle EndCap;

        public readonly D2D1CapStyle DashCap;

        public readonly D2D1LineJoin LineJoin;

        public readonly float MiterLimit;

        public readonly D2D1DashStyle DashStyle;

        public readonly float DashOffset;

        /// <summary>
        /// Arguments come in the same order as the fields: start cap, end cap, dash cap, join,
        /// miter limit, dash style, then offset.
        /// </summary>
        public D2D1StrokeStyleProperties(D2D1CapStyle startCap, D2D1CapStyle endCap, D2D1CapStyle dashCap,
            D2D1LineJoin lineJoin, float miterLimit, D2D1DashStyle dashStyle, float dashOffset)
        {
            StartCap = startCap;
            EndCap = endCap;
            DashCap = dashCap;
            LineJoin = lineJoin;
            MiterLimit = miterLimit;
            DashStyle = dashStyle;
            DashOffset = dashOffset;
        }

        public static bool operator ==(D2D1StrokeStyleProperties left, D2D1StrokeStyleProperties right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(D2D1StrokeStyleProperties left, D2D1StrokeStyleProperties right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[D2D1StrokeStyleProperties] {0}; {1}; {2}; {3}; {4}; {5}; {6}",
                StartCap, EndCap, DashCap, LineJoin, MiterLimit, DashStyle, DashOffset);
        }

        public override bool Equals(object obj)
        {
            return (obj is D2D1StrokeStyleProperties) && Equals((D2D1StrokeStyleProperties)obj);
        }

        public bool Equals(D2D1StrokeStyleProperties other)
        {
            // All seven fields must match exactly. The two floats use ==, so a NaN miter limit or
            // offset makes a value unequal to itself.
            return
                (StartCap == other.StartCap) &&
                (EndCap == other.EndCap) &&
                (DashCap == other.DashCap) &&
                (LineJoin == other.LineJoin) &&
                (MiterLimit == other.MiterLimit) &&
                (DashStyle == other.DashStyle) &&
                (DashOffset == other.DashOffset);
        }

        public override int GetHashCode()
        {
            // The sum over all seven fields gives equal values equal hashes.
            return StartCap.GetHashCode() + EndCap.GetHashCode() + DashCap.GetHashCode() + LineJoin.GetHashCode() +
                   MiterLimit.GetHashCode() + DashStyle.GetHashCode() + DashOffset.GetHashCode();
        }
    }
}
