/*
 * Wraps a native text layout pointer, handing it unchanged to the DWriteTextFormat base and adding
 * no members of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    [Guid("53737037-6d14-410b-9bfe-0b182bb70961")]
    class DWriteTextLayout : DWriteTextFormat
    {
        public DWriteTextLayout(IntPtr nativePointer)
            : base(nativePointer)
        { }
    }
}
