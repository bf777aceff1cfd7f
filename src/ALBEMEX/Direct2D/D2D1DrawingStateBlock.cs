using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Wraps the native drawing state block pointer only. No methods are exposed.
    /// </summary>
    [Guid("28506e39-ebf6-46a1-bb47-fd85565ab957")]
    class D2D1DrawingStateBlock : D2D1Resource
    {
        public D2D1DrawingStateBlock(IntPtr nativePointer)
            : base(nativePointer)
        { }
    }
}
