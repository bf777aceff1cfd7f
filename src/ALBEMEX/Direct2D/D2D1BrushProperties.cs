/*
 * Immutable pair of brush opacity and transform matrix, compared field by field through Equals and
 * the == and != operators. The static Default holds opacity 1 with the identity transform.
 */
using System;

namespace ALBEMEX.Direct2D
{
    struct D2D1BrushProperties : IEquatable<D2D1BrushProperties>
    {
        public readonly float Opacity;
        public readonly Matrix3x2 Transform;

        public D2D1BrushProperties(float opacity, Matrix3x2 transform)
        {
            Opacity = opacity;
            Transform = transform;
        }

        public static readonly D2D1BrushProperties Default = new D2D1BrushProperties(1, Matrix3x2.Identity);

        public static bool operator ==(D2D1BrushProperties left, D2D1BrushProperties right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(D2D1BrushProperties left, D2D1BrushProperties right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[D2D1BrushProperties] {0}; {1}", Opacity, Transform);
        }

        public override bool Equals(object obj)
        {
            return obj is D2D1BrushProperties && ((D2D1BrushProperties)obj).Equals(this);
        }

        public bool Equals(D2D1BrushProperties other)
        {
            return Opacity == other.Opacity && Transform == other.Transform;
        }

        public override int GetHashCode()
        {
            // Adds the two field hashes, so swapping the fields' values cannot occur but equal
            // pairs always sum to equal hashes.
            return Opacity.GetHashCode() + Transform.GetHashCode();
        }
    }
}
