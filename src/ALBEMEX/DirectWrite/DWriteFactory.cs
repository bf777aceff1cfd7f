/*
 * Creates the DirectWrite factory through the dwrite.dll export, then builds DirectWrite objects
 * from it. Create must run first. Each other method pins its arguments, calls a numbered slot of
 * the factory and wraps the returned pointer in a new wrapper object, which the caller owns and
 * must dispose. A failing result code throws through CheckError before any wrapper is made.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Creates DirectWrite objects. Slots 7, 9 and 15 are CreateFontFileReference, CreateFontFace
    /// and CreateTextFormat of the native factory interface. Strings go to native code as
    /// zero-terminated UTF-16, held for the length of the call.
    /// </summary>
    [Guid("b859ee5a-d838-4b5b-a2e8-1adc7d93db48")]
    class DWriteFactory : ComObject
    {
        public DWriteFactory(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        /// <summary>
        /// The int result is an HRESULT, which Create turns into an exception on failure.
        /// </summary>
        [DllImport("dwrite.dll", EntryPoint = "DWriteCreateFactory")]
        static extern int DWriteCreateFactory(DWriteFactoryType factoryType, ref Guid riid, out IntPtr factory);

        public static DWriteFactory Create(DWriteFactoryType factoryType)
        {
            // The interface ID comes from this class's Guid attribute, so the returned pointer is
            // the interface whose slots this wrapper calls.
            var guid = typeof(DWriteFactory).GUID;
            IntPtr factory;
            ((HRESULT)DWriteCreateFactory(factoryType, ref guid, out factory)).CheckError();
            return new DWriteFactory(factory);
        }

        /// <summary>
        /// A null font collection means the system font collection.
        /// </summary>
        public unsafe DWriteTextFormat CreateTextFormat(string fontFamilyName, DWriteFontCollection fontCollection,
            DWriteFontWeight fontWeight, DWriteFontStyle fontStyle, DWriteFontStretch fontStretch, float fontSize,
            string localeName)
        {
            var p = IntPtr.Zero;
            var fontCollectionPointer = fontCollection == null ? IntPtr.Zero : fontCollection.NativePointer;
            fixed (char* familyPointer = fontFamilyName)
            fixed (char* localePointer = localeName)
            {
                ((HRESULT)NativeHelper.CalliInt32(15, _nativePointer, familyPointer, (void*)fontCollectionPointer,
                    (int)fontWeight, (int)fontStyle, (int)fontStretch, fontSize, localePointer, &p)).CheckError();
            }
            // On success the returned wrapper holds the one reference in p; if CheckError throws,
            // no wrapper exists to release it.
            return new DWriteTextFormat(p);
        }

        /// <summary>
        /// No last-write time is passed, so the file is not checked for changes.
        /// </summary>
        public unsafe DWriteFontFile CreateFontFileReference(string filePath)
        {
            var p = IntPtr.Zero;
            fixed (char* pathPointer = filePath)
            {
                ((HRESULT)NativeHelper.CalliInt32(7, _nativePointer, pathPointer, null, &p)).CheckError();
            }
            return new DWriteFontFile(p);
        }

        public unsafe DWriteFontFace CreateFontFace(DWriteFontFaceType fontFaceType, DWriteFontFile[] fontFiles,
            int faceIndex, DWriteFontSimulations fontFaceSimulationFlags)
        {
            var p = IntPtr.Zero;
            // The native call takes a plain array of interface pointers, so each wrapper's pointer
            // is copied out. For example, two files give a two-element array and a count of 2. An
            // empty array pins to a null pointer with a count of 0.
            var filePointers = new IntPtr[fontFiles.Length];
            for (int i = 0; i < fontFiles.Length; i++)
            {
                filePointers[i] = fontFiles[i].NativePointer;
            }

            fixed (IntPtr* filesPointer = filePointers)
            {
                ((HRESULT)NativeHelper.CalliInt32(9, _nativePointer, (int)fontFaceType, fontFiles.Length, filesPointer,
                    faceIndex, (int)fontFaceSimulationFlags, &p)).CheckError();
            }
            return new DWriteFontFace(p);
        }
    }
}
