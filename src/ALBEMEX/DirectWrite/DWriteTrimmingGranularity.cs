/*
 * Trimming granularities by position, where None is 0, Character is 1 and Word is 2.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteTrimmingGranularity
    {
        None,
        Character,
        Word
    }
}
