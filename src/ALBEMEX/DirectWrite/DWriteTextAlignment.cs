/*
 * Text alignments by order, where Leading is 0, Trailing is 1, Center is 2 and Justified is 3.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteTextAlignment
    {
        Leading,
        Trailing,
        Center,
        Justified
    }
}
