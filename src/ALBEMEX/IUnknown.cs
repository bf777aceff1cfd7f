using System;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// IUnknown interface.
    /// </summary>
    [Guid("00000000-0000-0000-C000-000000000046")]
    interface IUnknown
    {
        /// <summary>
        /// Queries the COM object for a pointer to one of its interface; in other words, it enquires whether the object
        /// supports a particular interface. 
        /// </summary>
        /// <param name="guid">A reference identifier of the interface being requested.</param>
        /// <param name="comObject">Address of output variable that receives the interface pointer requested in <paramref name="guid"/>. If the object
        /// does not support the interface specified in <paramref name="guid"/>, implementations must set <paramref name="comObject"/> to null.</param>
        /// <returns><c>S_OK</c> if the interface is supported, and <c>E_NOINTERFACE</c> otherwise.</returns>
        HRESULT QueryInterface(ref Guid guid, out IntPtr comObject);

        /// <summary>
        /// Increments the reference count for an interface pointer to a COM object. Ideally, you should call this method whenever you
        /// make a copy of an interface pointer.
        /// </summary>
        /// <returns>The new value of the reference count.</returns>
        /// <remarks>
        /// <para>
        /// AddRef and Release maintain an object's lifetime through reference counting. Whenever you use
        /// and interface pointer, it is generally your responsibility to call <c>AddRef</c> or <c>Release</c>
        /// at the start and end of the pointer's lifetime, respectively. This ensures that the implementation
        /// will not be deleted while you are using it.
        /// </para>
        /// <para>
        /// Although it is sometimes useful for methods to return an interface pointer, such methods must call
        /// <see cref="AddRef"/> before returning the pointer. This is an exception to the general rule that
        /// callers should call <c>AddRef</c> - since the pointer returned, is a copy of an existing one, the
        /// reference count needs to be incremented.
        /// </para>
        /// </remarks>
        int AddRef();
        /// <summary>
        /// Decrements the reference count for an interface on an object. This method should be called
        /// for every new copy of a pointer to an interface on a given object when that copy is no longer needed.
        /// </summary>
        /// <returns>The new value of the reference count.</returns>
        /// <remarks>
        /// When the reference count on an instance of an object reaches zero, the implementation
        /// will free itself. Thus, you should not make any method calls through an interface pointer after
        /// calling <c>Release</c>.
        /// </remarks>
        int Release();
    }
}
