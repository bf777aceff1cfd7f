/*
 * Wraps a native Direct2D brush pointer and exposes its opacity and transform. Each call goes
 * through NativeHelper with the method's slot in the COM vtable, where slots 0 to 3 belong to the
 * base interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    [Guid("2cd906a8-12e2-11dc-9fed-001143a055f9")]
    class D2D1Brush : D2D1Resource
    {
        public D2D1Brush(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        public unsafe void SetOpacity(float opacity)
        {
            NativeHelper.CalliVoid(4, _nativePointer, opacity);
        }

        public unsafe void SetTransform(Matrix3x2 transform)
        {
            NativeHelper.CalliVoid(5, _nativePointer, &transform);
        }

        public unsafe float GetOpacity()
        {
            return NativeHelper.CalliFloat(6, _nativePointer);
        }

        public unsafe Matrix3x2 GetTransform()
        {
            var trans = new Matrix3x2();
            // Native code fills the zeroed local through its address, and the local is returned by
            // value.
            NativeHelper.CalliVoid(7, _nativePointer, &trans);
            return trans;
        }
    }
}
