/*
 * Present option flags whose implicit values 0, 1 and 2 are separate bits, so RetainContents and
 * Immediately combine to 3.
 */
namespace ALBEMEX.Direct2D
{
    using System;

    [Flags]
    internal enum D2D1PresentOptions
    {
        None,
        RetainContents,
        Immediately
    }
}
