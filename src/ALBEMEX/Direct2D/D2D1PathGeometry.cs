using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Slot 17 follows the geometry slots inherited from D2D1Geometry.
    /// </summary>
    [Guid("2cd906a5-12e2-11dc-9fed-001143a055f9")]
    class D2D1PathGeometry : D2D1Geometry
    {
        public D2D1PathGeometry(IntPtr nativePointer)
            : base(nativePointer)
        { }

        /// <summary>
        /// The sink fills the geometry and must be closed before the geometry is drawn.
        /// </summary>
        public unsafe D2D1GeometrySink Open()
        {
            var p = IntPtr.Zero;
            ((HRESULT)NativeHelper.CalliInt32(17, _nativePointer, &p)).CheckError();
            return new D2D1GeometrySink(p);
        }
    }
}
