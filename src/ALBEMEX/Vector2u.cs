/*
 * A pixel size passed to native calls by address, such as to Resize, with exact equality and
 * hashing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// Two unsigned integers in X, Y order, the layout of a native pixel size (width, height).
    /// </summary>
    [DebuggerDisplay("{X}; {Y}")]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Vector2u : IEquatable<Vector2u>
    {
        public readonly uint X;

        public readonly uint Y;

        public Vector2u(uint x, uint y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return string.Format("[Vector2u] {0}; {1}", X, Y);
        }

        public override bool Equals(object obj)
        {
            return (obj is Vector2u) && Equals((Vector2u)obj);
        }

        public bool Equals(Vector2u other)
        {
            return (X == other.X) && (Y == other.Y);
        }

        public override int GetHashCode()
        {
            // A uint's hash is its value as an int, so (3, 4) hashes to 7, the same as (4, 3); in
            // an unchecked context large sums wrap around rather than throw.
            return X.GetHashCode() + Y.GetHashCode();
        }

        public static bool operator ==(Vector2u v1, Vector2u v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Vector2u v1, Vector2u v2)
        {
            return !v1.Equals(v2);
        }
    }
}
