/*
 * Read-only view of a native stroke style. Each getter calls one vtable slot, from 4 upward, and
 * either casts the returned integer to the matching enum or returns the float as it is.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    [Guid("2cd9069d-12e2-11dc-9fed-001143a055f9")]
    class D2D1StrokeStyle : D2D1Resource
    {
        public D2D1StrokeStyle(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        public unsafe D2D1CapStyle GetStartCap()
        {
            return (D2D1CapStyle)NativeHelper.CalliInt32(4, _nativePointer);
        }

        public unsafe D2D1CapStyle GetEndCap()
        {
            return (D2D1CapStyle)NativeHelper.CalliInt32(5, _nativePointer);
        }

        public unsafe D2D1CapStyle GetDashCap()
        {
            return (D2D1CapStyle)NativeHelper.CalliInt32(6, _nativePointer);
        }

        public unsafe float GetMiterLimit()
        {
            return NativeHelper.CalliFloat(7, _nativePointer);
        }

        public unsafe D2D1LineJoin GetLineJoin()
        {
            return (D2D1LineJoin)NativeHelper.CalliInt32(8, _nativePointer);
        }

        public unsafe float GetDashOffset()
        {
            return NativeHelper.CalliFloat(9, _nativePointer);
        }

        public unsafe D2D1DashStyle GetDashStyle()
        {
            return (D2D1DashStyle)NativeHelper.CalliInt32(10, _nativePointer);
        }

        public unsafe uint GetDashesCount()
        {
            return NativeHelper.CalliUInt32(11, _nativePointer);
        }

        public unsafe float[] GetDashes()
        {
            // Two native calls are needed: the count sizes the array, then slot 12 fills it.
            var buffer = new float[GetDashesCount()];
            // Pinning keeps the garbage collector from moving the array while native code writes
            // into it. With zero dashes the array is empty and the fixed pointer is null.
            fixed (void* ptr = buffer)
            {
                NativeHelper.CalliVoid(12, _nativePointer, ptr, buffer.Length);
            }
            return buffer;
        }
    }
}
