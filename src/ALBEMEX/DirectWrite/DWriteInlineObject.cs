using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Wraps the native inline object pointer only, such as a trimming sign. No methods are
    /// exposed.
    /// </summary>
    [Guid("8339fde3-106f-47ab-8373-1c6295eb10b3")]
    class DWriteInlineObject : ComObject
    {
        public DWriteInlineObject(IntPtr nativePointer)
            : base(nativePointer)
        {
        }
    }
}
