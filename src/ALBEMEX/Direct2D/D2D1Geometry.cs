/*
 * Wraps a native geometry pointer and reads its bounding rectangle under a world transform.
 * GetBounds passes slot 4, the pointer and the addresses of the transform and an output
 * Rectangle2f to NativeHelper.CalliInt32, then checks the HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    [Guid("2cd906a1-12e2-11dc-9fed-001143a055f9")]
    class D2D1Geometry : D2D1Resource
    {
        public D2D1Geometry(IntPtr nativePointer)
            : base(nativePointer)
        { }

        public unsafe Rectangle2f GetBounds(Matrix3x2 worldTransform)
        {
            Rectangle2f bounds;
            ((HRESULT)NativeHelper.CalliInt32(
                4,
                _nativePointer,
                &worldTransform,
                &bounds)).CheckError();

            return bounds;
        }
    }
}
