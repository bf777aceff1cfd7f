/*
 * Reaches native COM methods without interop interfaces: Entry finds a method's address in the
 * object's table, and each overload casts that address to an unmanaged function pointer of
 * matching shape and calls it with the object pointer in front. CalliInt32 overloads return the
 * native result code, which the wrappers turn into an HRESULT and check; CalliVoid, CalliUInt32
 * and CalliFloat serve methods that return nothing, a count or a float.
 */
using System;

namespace ALBEMEX
{
    /// <summary>
    /// Calls entry <c>slot</c> of a COM object's method table. The object's first field points at
    /// the table, and every method takes the object pointer first. There is one overload for each
    /// argument shape the wrappers use; typed pointers convert to <c>void*</c>.
    /// </summary>
    static unsafe class NativeHelper
    {
        /// <summary>
        /// For slot 10 in a 64-bit process the entry is read 80 bytes into the table (40 bytes in a
        /// 32-bit one), since each entry is one pointer. The slot is used as given, so it must be
        /// the method's true position in the interface, with inherited slots counted first.
        /// </summary>
        static void* Entry(int slot, IntPtr nativePointer)
        {
            return (*(void***)nativePointer)[slot];
        }

        public static void CalliVoid(int slot, IntPtr nativePointer)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void>)Entry(slot, nativePointer))(nativePointer);
        }

        /// <summary>
        /// Used for methods that write a struct through a pointer and return nothing, such as the
        /// font face metrics at slot 8.
        /// </summary>
        public static void CalliVoid(int slot, IntPtr nativePointer, void* a)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, void>)Entry(slot, nativePointer))(nativePointer, a);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, int a)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, int, void>)Entry(slot, nativePointer))(nativePointer, a);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, float a)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, float, void>)Entry(slot, nativePointer))(nativePointer, a);
        }

        /// <summary>
        /// Each overload's parameter types must equal the native signature: a wrong width, such as
        /// an int where the method takes a 64-bit value, shifts the later arguments and the call
        /// reads the wrong values.
        /// </summary>
        public static void CalliVoid(int slot, IntPtr nativePointer, long a, long b)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, long, long, void>)Entry(slot, nativePointer))(nativePointer, a, b);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, float a, float b)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, float, float, void>)Entry(slot, nativePointer))(nativePointer, a, b);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, void* a, void* b)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, void>)Entry(slot, nativePointer))(nativePointer, a, b);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, void* a, int b)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, int, void>)Entry(slot, nativePointer))(nativePointer, a, b);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, void* a, void* b, void* c)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, void*, void>)Entry(slot, nativePointer))(nativePointer, a, b, c);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, void* a, void* b, float c, void* d)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, float, void*, void>)Entry(slot, nativePointer))(nativePointer, a, b, c, d);
        }

        /// <summary>
        /// Vector2f values go by value, so their layout must stay two sequential floats to match
        /// the native point.
        /// </summary>
        public static void CalliVoid(int slot, IntPtr nativePointer, Vector2f a, Vector2f b, void* c, float d, void* e)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, Vector2f, Vector2f, void*, float, void*, void>)Entry(slot, nativePointer))(nativePointer, a, b, c, d, e);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, Vector2f a, void* b, void* c, int d)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, Vector2f, void*, void*, int, void>)Entry(slot, nativePointer))(nativePointer, a, b, c, d);
        }

        public static void CalliVoid(int slot, IntPtr nativePointer, void* a, int b, void* c, void* d, void* e, int f, int g)
        {
            ((delegate* unmanaged[Stdcall]<IntPtr, void*, int, void*, void*, void*, int, int, void>)Entry(slot, nativePointer))(nativePointer, a, b, c, d, e, f, g);
        }

        /// <summary>
        /// Serves a native method that takes no arguments beyond the object, such as the geometry
        /// sink's Close at slot 9; the int it returns is a result code, negative on failure.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, int>)Entry(slot, nativePointer))(nativePointer);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, int a)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, int, int>)Entry(slot, nativePointer))(nativePointer, a);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, float a)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, float, int>)Entry(slot, nativePointer))(nativePointer, a);
        }

        /// <summary>
        /// Fits methods whose one argument is an out pointer or a struct address, such as path
        /// geometry Open and render target Resize.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer, void* a)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, int>)Entry(slot, nativePointer))(nativePointer, a);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, void* b)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, void* b, void* c)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c);
        }

        /// <summary>
        /// Shape of GetGlyphIndices: input array, its length, output array. The length must match
        /// both arrays, as the native code reads and writes that many elements.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, int b, void* c)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, int, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, int a, float b, float c)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, int, float, float, int>)Entry(slot, nativePointer))(nativePointer, a, b, c);
        }

        /// <summary>
        /// Shape of CreateStrokeStyle: properties address, dash array, dash count, out pointer.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, void* b, int c, void* d)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, int, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c, d);
        }

        /// <summary>
        /// Shape of GetDesignGlyphMetrics; the last int carries a bool as 1 or 0.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, int b, void* c, int d)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, int, void*, int, int>)Entry(slot, nativePointer))(nativePointer, a, b, c, d);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, int a, int b, void* c, int d, int e, void* f)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, int, int, void*, int, int, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c, d, e, f);
        }

        public static int CalliInt32(int slot, IntPtr nativePointer, void* a, void* b, int c, int d, int e, float f, void* g, void* h)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, void*, void*, int, int, int, float, void*, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c, d, e, f, g, h);
        }

        /// <summary>
        /// Shape of GetGlyphRunOutline: em size, three arrays that may be null, glyph count, two
        /// bools as 1 or 0, then the sink pointer.
        /// </summary>
        public static int CalliInt32(int slot, IntPtr nativePointer, float a, void* b, void* c, void* d, int e, int f, int g, void* h)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, float, void*, void*, void*, int, int, int, void*, int>)Entry(slot, nativePointer))(nativePointer, a, b, c, d, e, f, g, h);
        }

        /// <summary>
        /// Returns the native value itself rather than a result code, so callers have no error to
        /// check.
        /// </summary>
        public static uint CalliUInt32(int slot, IntPtr nativePointer)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, uint>)Entry(slot, nativePointer))(nativePointer);
        }

        public static float CalliFloat(int slot, IntPtr nativePointer)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, float>)Entry(slot, nativePointer))(nativePointer);
        }
    }
}
