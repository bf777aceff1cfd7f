/*
 * Wraps a native resource pointer. GetFactory calls slot 3 with the address of an output pointer
 * and wraps a non-zero result in a new D2D1Factory, returning null when the pointer stays zero.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    [Guid("2cd90691-12e2-11dc-9fed-001143a055f9")]
    class D2D1Resource : ComObject
    {
        public D2D1Resource(IntPtr nativePointer)
            : base(nativePointer)
        { }

        public unsafe D2D1Factory GetFactory()
        {
            var p = IntPtr.Zero;
            NativeHelper.CalliVoid(
                3,
                _nativePointer,
                &p);

            if (p == IntPtr.Zero)
                return null;

            return new D2D1Factory(p);
        }
    }
}
