using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Wraps the native font file pointer only. No methods are exposed.
    /// </summary>
    [Guid("739d886a-cef5-47dc-8769-1a8b41bebbb0")]
    class DWriteFontFile : ComObject
    {
        public DWriteFontFile(IntPtr nativePointer)
            : base(nativePointer)
        {
        }
    }
}
