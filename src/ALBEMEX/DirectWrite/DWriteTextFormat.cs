/*
 * Wraps a native DirectWrite text format and maps its layout settings to methods that call the COM
 * vtable by slot through NativeHelper, with slots 0 to 2 belonging to IUnknown. Setters pass enums
 * as integers and hand the returned HRESULT to CheckError. Getters return the native value
 * directly, with no error code to check. GetFontCollection is the one getter that receives a
 * pointer, and it wraps that pointer in a new object.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.DirectWrite
{
    [Guid("9c906818-31d7-4fd3-a151-7c5e225db55a")]
    class DWriteTextFormat : ComObject
    {
        public DWriteTextFormat(IntPtr nativePointer)
            : base(nativePointer)
        {
        }

        public unsafe void SetTextAlignment(DWriteTextAlignment textAlignment)
        {
            ((HRESULT)NativeHelper.CalliInt32(3, _nativePointer, (int)textAlignment)).CheckError();
        }

        public unsafe void SetParagraphAlignment(DWriteParagraphAlignment paragraphAlignment)
        {
            ((HRESULT)NativeHelper.CalliInt32(4, _nativePointer, (int)paragraphAlignment)).CheckError();
        }

        public unsafe void SetWordWrapping(DWriteWordWrapping wordWrapping)
        {
            ((HRESULT)NativeHelper.CalliInt32(5, _nativePointer, (int)wordWrapping)).CheckError();
        }

        public unsafe void SetReadingDirection(DWriteReadingDirection readingDirection)
        {
            ((HRESULT)NativeHelper.CalliInt32(6, _nativePointer, (int)readingDirection)).CheckError();
        }

        public unsafe void SetFlowDirection(DWriteFlowDirection flowDirection)
        {
            ((HRESULT)NativeHelper.CalliInt32(7, _nativePointer, (int)flowDirection)).CheckError();
        }

        /// <summary>
        /// The float goes to native code without conversion, unlike the enum setters, which cast to
        /// int.
        /// </summary>
        public unsafe void SetIncrementalTabStop(float incrementalTabStop)
        {
            ((HRESULT)NativeHelper.CalliInt32(8, _nativePointer, incrementalTabStop)).CheckError();
        }

        public unsafe void SetTrimming(DWriteTrimming trimmingOptions, DWriteInlineObject trimmingSign)
        {
            // A null trimming sign becomes a null pointer; otherwise the object's native pointer
            // is passed. The trimming struct goes by the address of the parameter's local copy.
            var nativePointer = (trimmingSign != null) ? trimmingSign.NativePointer : IntPtr.Zero;
            ((HRESULT)NativeHelper.CalliInt32(9, _nativePointer, &trimmingOptions, (void*)nativePointer)).CheckError();
        }

        /// <summary>
        /// The method enum is cast to int, and the two floats, spacing then baseline, follow it.
        /// </summary>
        public unsafe void SetLineSpacing(DWriteLineSpacingMethod lineSpacingMethod, float lineSpacing, float baseline)
        {
            ((HRESULT)NativeHelper.CalliInt32(10, _nativePointer, (int)lineSpacingMethod, lineSpacing, baseline)).CheckError();
        }

        /// <summary>
        /// Getters cast the slot's integer result straight to the enum. A value outside the enum's
        /// named members still casts without error.
        /// </summary>
        public unsafe DWriteTextAlignment GetTextAlignment()
        {
            return (DWriteTextAlignment)NativeHelper.CalliInt32(11, _nativePointer);
        }

        public unsafe DWriteParagraphAlignment GetParagraphAlignment()
        {
            return (DWriteParagraphAlignment)NativeHelper.CalliInt32(12, _nativePointer);
        }

        public unsafe DWriteWordWrapping GetWordWrapping()
        {
            return (DWriteWordWrapping)NativeHelper.CalliInt32(13, _nativePointer);
        }

        public unsafe DWriteReadingDirection GetReadingDirection()
        {
            return (DWriteReadingDirection)NativeHelper.CalliInt32(14, _nativePointer);
        }

        public unsafe DWriteFlowDirection GetFlowDirection()
        {
            return (DWriteFlowDirection)NativeHelper.CalliInt32(15, _nativePointer);
        }

        public unsafe float GetIncrementalTabStop()
        {
            return NativeHelper.CalliFloat(16, _nativePointer);
        }

        public unsafe DWriteFontCollection GetFontCollection()
        {
            // Starting at zero lets the check below tell whether native code stored a collection
            // pointer.
            var fontCollection = IntPtr.Zero;
            ((HRESULT)NativeHelper.CalliInt32(19, _nativePointer, &fontCollection)).CheckError();
            // A zero pointer yields null; any other value is wrapped in a new
            // DWriteFontCollection.
            return fontCollection != IntPtr.Zero ? new DWriteFontCollection(fontCollection) : null;
        }

        /// <summary>
        /// These length helpers are private, and nothing calls them.
        /// </summary>
        private unsafe int GetFontFamilyNameLength()
        {
            return NativeHelper.CalliInt32(20, _nativePointer);
        }

        public unsafe DWriteFontWeight GetFontWeight()
        {
            return (DWriteFontWeight)NativeHelper.CalliInt32(22, _nativePointer);
        }

        public unsafe DWriteFontStyle GetFontStyle()
        {
            return (DWriteFontStyle)NativeHelper.CalliInt32(23, _nativePointer);
        }

        public unsafe DWriteFontStretch GetFontStretch()
        {
            return (DWriteFontStretch)NativeHelper.CalliInt32(24, _nativePointer);
        }

        /// <summary>
        /// Unlike the enum getters, the size comes back from slot 25 as a float.
        /// </summary>
        public unsafe float GetFontSize()
        {
            return NativeHelper.CalliFloat(25, _nativePointer);
        }

        private unsafe int GetLocaleNameLength()
        {
            return NativeHelper.CalliInt32(26, _nativePointer);
        }
    }
}
