/*
 * Paragraph alignments by order, where Near is 0, Far is 1 and Center is 2.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteParagraphAlignment
    {
        Near,
        Far,
        Center
    }
}
