/*
 * A value type of two floats, passed to native calls by value and by address, with arithmetic and
 * exact equality.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// Two floats in X, Y order, the layout of a native 2D point.
    /// </summary>
    [DebuggerDisplay("{X}; {Y}")]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Vector2f : IEquatable<Vector2f>
    {
        public readonly float X;

        public readonly float Y;

        public static readonly Vector2f Zero = new Vector2f(0f, 0f);

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2f operator +(Vector2f v1, Vector2f v2)
        {
            return new Vector2f(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static Vector2f operator -(Vector2f v1, Vector2f v2)
        {
            return new Vector2f(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vector2f operator *(float s, Vector2f v)
        {
            return new Vector2f(s * v.X, s * v.Y);
        }

        /// <summary>
        /// Dividing by 0 follows float rules and gives infinities or NaN rather than an exception;
        /// for example (2, 0) / 0 gives (+infinity, NaN).
        /// </summary>
        public static Vector2f operator /(Vector2f v, float s)
        {
            return new Vector2f(v.X / s, v.Y / s);
        }

        public override string ToString()
        {
            return string.Format("[Vector2f] {0}; {1}", X, Y);
        }

        public override bool Equals(object obj)
        {
            return (obj is Vector2f) && Equals((Vector2f)obj);
        }

        /// <summary>
        /// Comparison is exact with no tolerance, and since NaN never equals itself, a vector with
        /// a NaN component is unequal to itself.
        /// </summary>
        public bool Equals(Vector2f other)
        {
            return (X == other.X) && (Y == other.Y);
        }

        /// <summary>
        /// Summing the parts keeps equal vectors at equal hashes, but swapped components collide:
        /// (1, 2) and (2, 1) hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return X.GetHashCode() + Y.GetHashCode();
        }

        public static bool operator ==(Vector2f v1, Vector2f v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Vector2f v1, Vector2f v2)
        {
            return !v1.Equals(v2);
        }
    }
}
