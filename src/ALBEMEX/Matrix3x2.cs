using System;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// A 2D affine transform in the native 3x2 layout, for row vectors: a point (x, y) maps to
    /// (x*M11 + y*M21 + M31, x*M12 + y*M22 + M32). The product a * b applies a first, then b.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Matrix3x2 : IEquatable<Matrix3x2>
    {
        public readonly float M11, M12, M21, M22, M31, M32;

        public static readonly Matrix3x2 Identity = new Matrix3x2(1, 0, 0, 1, 0, 0);

        public Matrix3x2(float m11, float m12, float m21, float m22, float m31, float m32)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            M31 = m31;
            M32 = m32;
        }

        public static Matrix3x2 Translation(float x, float y)
        {
            return new Matrix3x2(1, 0, 0, 1, x, y);
        }

        /// <summary>
        /// Maps world to pixels: moves center to the origin, rotates by rotation degrees, scales,
        /// then moves the origin to size / 2.
        /// </summary>
        public static Matrix3x2 CreateTransform(Vector2f center, Vector2f size, float scale, float rotation)
        {
            var angle = rotation * Math.PI / 180.0;
            var cos = (float)Math.Cos(angle);
            var sin = (float)Math.Sin(angle);

            return Translation(-center.X, -center.Y)
                * new Matrix3x2(cos * scale, sin * scale, -sin * scale, cos * scale, 0, 0)
                * Translation(size.X / 2, size.Y / 2);
        }

        /// <summary>
        /// A singular matrix (determinant 0) has no inverse and gives Identity.
        /// </summary>
        public Matrix3x2 Inverse()
        {
            var det = M11 * M22 - M12 * M21;
            if (det == 0)
                return Identity;

            return new Matrix3x2(
                M22 / det,
                -M12 / det,
                -M21 / det,
                M11 / det,
                (M21 * M32 - M22 * M31) / det,
                (M12 * M31 - M11 * M32) / det);
        }

        public static Matrix3x2 operator *(Matrix3x2 a, Matrix3x2 b)
        {
            return new Matrix3x2(
                a.M11 * b.M11 + a.M12 * b.M21,
                a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21,
                a.M21 * b.M12 + a.M22 * b.M22,
                a.M31 * b.M11 + a.M32 * b.M21 + b.M31,
                a.M31 * b.M12 + a.M32 * b.M22 + b.M32);
        }

        public override string ToString()
        {
            return string.Format("[Matrix3x2] {0}; {1}; {2}; {3}; {4}; {5}", M11, M12, M21, M22, M31, M32);
        }

        public override bool Equals(object obj)
        {
            return (obj is Matrix3x2) && Equals((Matrix3x2)obj);
        }

        public bool Equals(Matrix3x2 other)
        {
            return M11 == other.M11 && M12 == other.M12 && M21 == other.M21 &&
                   M22 == other.M22 && M31 == other.M31 && M32 == other.M32;
        }

        public override int GetHashCode()
        {
            return M11.GetHashCode() + M12.GetHashCode() + M21.GetHashCode() +
                   M22.GetHashCode() + M31.GetHashCode() + M32.GetHashCode();
        }

        public static bool operator ==(Matrix3x2 a, Matrix3x2 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Matrix3x2 a, Matrix3x2 b)
        {
            return !a.Equals(b);
        }
    }
}
