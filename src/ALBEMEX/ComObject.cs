/*
 * Wraps a native COM pointer and calls the first three slots of its vtable, QueryInterface, AddRef
 * and Release, through NativeHelper by slot index. Derived wrappers call their higher slots on the
 * same protected pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// Holds one reference to a native COM object. Dispose releases it once and clears the
    /// pointer, so a second Dispose does nothing.
    /// </summary>
    class ComObject : IUnknown, IDisposable
    {
        protected IntPtr _nativePointer;

        public ComObject(IntPtr nativePointer)
        {
            _nativePointer = nativePointer;
        }

        public IntPtr NativePointer
        {
            get { return _nativePointer; }
        }

        public unsafe HRESULT QueryInterface(ref Guid guid, out IntPtr comObject)
        {
            IntPtr result;
            // The guid is pinned so its address stays fixed during the native call, which writes
            // the interface pointer into result.
            fixed (Guid* guidPointer = &guid)
            {
                var hr = (HRESULT)NativeHelper.CalliInt32(0, _nativePointer, guidPointer, &result);
                comObject = result;
                return hr;
            }
        }

        public int AddRef()
        {
            return NativeHelper.CalliInt32(1, _nativePointer);
        }

        public int Release()
        {
            return NativeHelper.CalliInt32(2, _nativePointer);
        }

        public void Dispose()
        {
            if (_nativePointer == IntPtr.Zero)
                return;

            Release();
            _nativePointer = IntPtr.Zero;
        }
    }
}
