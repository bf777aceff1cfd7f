using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Wraps the native rendering params pointer only. No methods are exposed.
    /// </summary>
    [Guid("2f0da53a-2add-47cd-82ee-d9ec34688e75")]
    class DWriteRenderingParams : ComObject
    {
        public DWriteRenderingParams(IntPtr nativePointer)
            : base(nativePointer)
        {
        }
    }
}
