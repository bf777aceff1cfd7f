/*
 * Adds color access to the native brush wrapper, reading and writing the Color struct through
 * pointers to a local copy at vtable slots 8 and 9.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    [Guid("2cd906a9-12e2-11dc-9fed-001143a055f9")]
    class D2D1SolidColorBrush : D2D1Brush
    {
        public D2D1SolidColorBrush(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        public unsafe void SetColor(Color color)
        {
            NativeHelper.CalliVoid(8, _nativePointer, &color);
        }

        public unsafe Color GetColor()
        {
            var color = default(Color);
            NativeHelper.CalliVoid(9, _nativePointer, &color);
            return color;
        }
    }
}
