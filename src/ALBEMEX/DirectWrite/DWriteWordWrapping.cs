/*
 * Word wrapping modes numbered 0 to 4 by position, with Wrap as 0 and Character as 4.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteWordWrapping
    {
        Wrap,
        NoWrap,
        EmergencyBreak,
        WholeWord,
        Character
    }
}
