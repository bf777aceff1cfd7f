/*
 * Font simulation flags, where Bold is 1 and Oblique is 2, so the two combine to 3.
 */
using System;

namespace ALBEMEX.DirectWrite
{
    [Flags]
    internal enum DWriteFontSimulations
    {
        None    = 0,
        Bold    = 1,
        Oblique = 2,
    }
}
