/*
 * Typed wrapper over a native DirectWrite font collection pointer, adding nothing beyond its
 * ComObject base.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    [Guid("a84cee02-3eea-4eee-a827-87c1a02a0fcc")]
    class DWriteFontCollection : ComObject
    {
        public DWriteFontCollection(IntPtr nativePointer)
            : base(nativePointer)
        {
        }
    }
}
