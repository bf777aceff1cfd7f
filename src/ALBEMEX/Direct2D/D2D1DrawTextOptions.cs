/*
 * Text drawing flags with explicit bit values 1, 2 and 4 that can be OR-combined; None is zero.
 */
namespace ALBEMEX.Direct2D
{
    using System;

    [Flags]
    internal enum D2D1DrawTextOptions
    {
        None = 0,
        NoSnap = 1,
        Clip = 2,
        EnableColorFont = 4,
    }
}
