/*
 * Creates the Direct2D factory through the d2d1.dll export, then builds geometries, stroke styles
 * and window render targets from its method table. Each method passes struct addresses and a local
 * pointer for the native call to fill, and checks the returned code before wrapping the pointer,
 * so a failed call throws and makes no wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Creates Direct2D resources. Slots 10, 11 and 14 are CreatePathGeometry, CreateStrokeStyle
    /// and CreateHwndRenderTarget of the native factory interface.
    /// </summary>
    [Guid("06152247-6f50-465a-9245-118bfd3b6007")]
    class D2D1Factory : ComObject
    {
        public D2D1Factory(IntPtr nativePointer)
            : base(nativePointer)
        { }

        [DllImport("d2d1.dll", EntryPoint = "D2D1CreateFactory")]
        static extern int D2D1CreateFactory(D2D1FactoryType factoryType, ref Guid riid, IntPtr factoryOptions, out IntPtr factory);

        public static D2D1Factory Create(D2D1FactoryType factoryType)
        {
            // The interface id comes from this class's Guid attribute, so the factory returned is
            // of the interface whose method slots this class calls.
            var guid = typeof(D2D1Factory).GUID;
            IntPtr factory;
            ((HRESULT)D2D1CreateFactory(factoryType, ref guid, IntPtr.Zero, out factory)).CheckError();
            return new D2D1Factory(factory);
        }

        public unsafe D2D1PathGeometry CreatePathGeometry()
        {
            var p = IntPtr.Zero;
            ((HRESULT)NativeHelper.CalliInt32(10, _nativePointer, &p)).CheckError();
            return new D2D1PathGeometry(p);
        }

        /// <summary>
        /// The dashes are used only with D2D1DashStyle.Custom; null passes no dashes.
        /// </summary>
        public unsafe D2D1StrokeStyle CreateStrokeStyle(D2D1StrokeStyleProperties properties, float[] dashes)
        {
            var p = IntPtr.Zero;
            // A null array gives a count of 0, and fixing a null or empty array gives a null
            // pointer, so no dashes reach the native call.
            var count = dashes == null ? 0 : dashes.Length;
            fixed (float* dashesPointer = dashes)
            {
                ((HRESULT)NativeHelper.CalliInt32(11, _nativePointer, &properties, dashesPointer, count, &p)).CheckError();
            }
            return new D2D1StrokeStyle(p);
        }

        public unsafe D2D1HwndRenderTarget CreateHwndRenderTarget(D2D1RenderTargetProperties properties, D2D1HwndRenderTargetProperties hwndProperties)
        {
            var p = IntPtr.Zero;
            ((HRESULT)NativeHelper.CalliInt32(14, _nativePointer, &properties, &hwndProperties, &p)).CheckError();
            return new D2D1HwndRenderTarget(p);
        }
    }
}
