using System;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Field order and types follow the native trimming layout. The delimiter is a Unicode code
    /// point; a count of 0 means no delimiter.
    /// </summary>
    struct DWriteTrimming : IEquatable<DWriteTrimming>
    {
        public readonly DWriteTrimmingGranularity Granularity;

        public readonly uint Delimiter;

        public readonly uint DelimiterCount;

        public DWriteTrimming(DWriteTrimmingGranularity granularity, uint delimiter, uint delimiterCount)
        {
            Granularity = granularity;
            Delimiter = delimiter;
            DelimiterCount = delimiterCount;
        }

        public static bool operator ==(DWriteTrimming left, DWriteTrimming right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DWriteTrimming left, DWriteTrimming right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[DWriteTrimming] {0}; {1}; {2}", Granularity, Delimiter, DelimiterCount);
        }

        public override bool Equals(object obj)
        {
            return (obj is DWriteTrimming) && Equals((DWriteTrimming)obj);
        }

        public bool Equals(DWriteTrimming other)
        {
            return (Granularity == other.Granularity) && (Delimiter == other.Delimiter) &&
                   (DelimiterCount == other.DelimiterCount);
        }

        public override int GetHashCode()
        {
            return Granularity.GetHashCode() + Delimiter.GetHashCode() + DelimiterCount.GetHashCode();
        }
    }
}
