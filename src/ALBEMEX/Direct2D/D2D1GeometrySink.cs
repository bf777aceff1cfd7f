using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Receives the figures of a path geometry. Close is slot 9 of the native sink interface.
    /// </summary>
    [Guid("2cd9069f-12e2-11dc-9fed-001143a055f9")]
    class D2D1GeometrySink : ComObject
    {
        public D2D1GeometrySink(IntPtr nativePointer)
            : base(nativePointer)
        { }

        public void Close()
        {
            ((HRESULT)NativeHelper.CalliInt32(9, _nativePointer)).CheckError();
        }
    }
}
