namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Field order and types follow the native trimming layout. The delimiter is a Unicode code
    /// point; a count of 0 means no delimiter.
    /// </summary>
    struct DWriteTrimming
    {
        public readonly DWriteTrimmingGranularity Granularity;

        public readonly uint Delimiter;

        public readonly uint DelimiterCount;
    }
}
