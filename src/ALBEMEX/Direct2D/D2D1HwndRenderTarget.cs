using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// A render target that draws on a window. Slot 58 follows the render target's slots.
    /// </summary>
    [Guid("2cd90698-12e2-11dc-9fed-001143a055f9")]
    class D2D1HwndRenderTarget : D2D1RenderTarget
    {
        public D2D1HwndRenderTarget(IntPtr nativePointer)
            : base(nativePointer)
        { }

        /// <summary>
        /// Sets the size of the drawing area in pixels, as after the window's client area changed.
        /// </summary>
        public unsafe void Resize(Vector2u pixelSize)
        {
            ((HRESULT)NativeHelper.CalliInt32(58, _nativePointer, &pixelSize)).CheckError();
        }
    }
}
