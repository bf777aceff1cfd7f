/*
 * Path segment options, where NONE is 0, FORCE_UNSTROKED is 1 and FORCE_ROUND_LINE_JOIN is 2 by
 * position.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1_PATH_SEGMENT
    {
        NONE,
        FORCE_UNSTROKED,
        FORCE_ROUND_LINE_JOIN
    }
}
