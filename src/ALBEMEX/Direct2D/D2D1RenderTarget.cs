/*
 * Wraps a native Direct2D render target reached through the inherited _nativePointer, forwarding
 * each drawing, state and query call to NativeHelper with a fixed index and raw arguments. Managed
 * wrapper arguments are reduced to their NativePointer, and a null wrapper becomes a zero pointer
 * that is passed on unchanged. Struct inputs go by the address of the method's own parameter copy,
 * and outputs come back through locals whose addresses are handed over. Drawing calls belong
 * between BeginDraw and EndDraw, and EndDraw returns its HRESULT to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace ALBEMEX.Direct2D
{
  [Guid("2cd90694-12e2-11dc-9fed-001143a055f9")]
  unsafe class D2D1RenderTarget : D2D1Resource
  {
    public D2D1RenderTarget(IntPtr nativePointer) : base(nativePointer) { }

    /// <summary>
    /// Passes null for the brush properties; the HRESULT goes through CheckError before outObject
    /// is wrapped, so the wrapper is built only after that check.
    /// </summary>
    public D2D1SolidColorBrush CreateSolidColorBrush(Color color)
    {
      IntPtr outObject = IntPtr.Zero;
      ((HRESULT)NativeHelper.CalliInt32(8, _nativePointer, &color, null, &outObject)).CheckError();
      return new D2D1SolidColorBrush(outObject);
    }
    /// <summary>
    /// Uses the same index as the overload above, here sending the address of the local copy of
    /// brushProperties.
    /// </summary>
    public D2D1SolidColorBrush CreateSolidColorBrush(Color color, D2D1BrushProperties brushProperties)
    {
      IntPtr outObject = IntPtr.Zero;
      ((HRESULT)NativeHelper.CalliInt32(8, _nativePointer, &color, &brushProperties, &outObject)).CheckError();
      return new D2D1SolidColorBrush(outObject);
    }
    /// <summary>
    /// Both points go by value, not by address, while the brush and stroke style go as pointers,
    /// zero when null.
    /// </summary>
    public void DrawLine(Vector2f point0, Vector2f point1, D2D1Brush brush, Single strokeWidth, D2D1StrokeStyle strokeStyle)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var strokeStylePointer = null == strokeStyle ? IntPtr.Zero : strokeStyle.NativePointer;
      NativeHelper.CalliVoid(15, _nativePointer, point0, point1, (void*)brushPointer, strokeWidth, (void*)strokeStylePointer);
    }
    /// <summary>
    /// strokeWidth defaults to 1, and the stroke style slot always receives null.
    /// </summary>
    public void DrawLine(Vector2f point0, Vector2f point1, D2D1Brush brush, Single strokeWidth = 1f)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(15, _nativePointer, point0, point1, (void*)brushPointer, strokeWidth, null);
    }
    /// <summary>
    /// Uses the same index as the overload taking a stroke style, with null in its place.
    /// </summary>
    public void DrawGeometry(D2D1Geometry geometry, D2D1Brush brush, Single strokeWidth)
    {
      var geometryPointer = null == geometry ? IntPtr.Zero : geometry.NativePointer;
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(22, _nativePointer, (void*)geometryPointer, (void*)brushPointer, strokeWidth, null);
    }
    public void DrawGeometry(D2D1Geometry geometry, D2D1Brush brush, Single strokeWidth, D2D1StrokeStyle strokeStyle)
    {
      var geometryPointer = null == geometry ? IntPtr.Zero : geometry.NativePointer;
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var strokeStylePointer = null == strokeStyle ? IntPtr.Zero : strokeStyle.NativePointer;
      NativeHelper.CalliVoid(22, _nativePointer, (void*)geometryPointer, (void*)brushPointer, strokeWidth, (void*)strokeStylePointer);
    }
    /// <summary>
    /// Passes null as the opacity brush; the three-argument overload below sends the given one
    /// instead.
    /// </summary>
    public void FillGeometry(D2D1Geometry geometry, D2D1Brush brush)
    {
      var geometryPointer = null == geometry ? IntPtr.Zero : geometry.NativePointer;
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(23, _nativePointer, (void*)geometryPointer, (void*)brushPointer, null);
    }
    public void FillGeometry(D2D1Geometry geometry, D2D1Brush brush, D2D1Brush opacityBrush)
    {
      var geometryPointer = null == geometry ? IntPtr.Zero : geometry.NativePointer;
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var opacityBrushPointer = null == opacityBrush ? IntPtr.Zero : opacityBrush.NativePointer;
      NativeHelper.CalliVoid(23, _nativePointer, (void*)geometryPointer, (void*)brushPointer, (void*)opacityBrushPointer);
    }
    /// <summary>
    /// ellipse is a by-value parameter, so &amp;ellipse points at this call's own stack copy, which
    /// stays valid until the native call returns.
    /// </summary>
    public void DrawEllipse(D2D1Ellipse ellipse, D2D1Brush brush, Single strokeWidth)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(20, _nativePointer, &ellipse, (void*)brushPointer, strokeWidth, null);
    }
    public void DrawEllipse(D2D1Ellipse ellipse, D2D1Brush brush, Single strokeWidth, D2D1StrokeStyle strokeStyle)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var strokeStylePointer = null == strokeStyle ? IntPtr.Zero : strokeStyle.NativePointer;
      NativeHelper.CalliVoid(20, _nativePointer, &ellipse, (void*)brushPointer, strokeWidth, (void*)strokeStylePointer);
    }
    public void FillEllipse(D2D1Ellipse ellipse, D2D1Brush brush)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(21, _nativePointer, &ellipse, (void*)brushPointer);
    }
    /// <summary>
    /// The same by-address pattern as DrawEllipse applies to rect here and in the other rectangle
    /// methods.
    /// </summary>
    public void DrawRectangle(Rectangle2f rect, D2D1Brush brush, Single strokeWidth)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(16, _nativePointer, &rect, (void*)brushPointer, strokeWidth, null);
    }
    public void DrawRectangle(Rectangle2f rect, D2D1Brush brush, Single strokeWidth, D2D1StrokeStyle strokeStyle)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var strokeStylePointer = null == strokeStyle ? IntPtr.Zero : strokeStyle.NativePointer;
      NativeHelper.CalliVoid(16, _nativePointer, &rect, (void*)brushPointer, strokeWidth, (void*)strokeStylePointer);
    }
    public void FillRectangle(Rectangle2f rect, D2D1Brush brush)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(17, _nativePointer, &rect, (void*)brushPointer);
    }
    public void DrawRoundedRectangle(D2D1RoundedRect roundedRect, D2D1Brush brush, Single strokeWidth)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(18, _nativePointer, &roundedRect, (void*)brushPointer, strokeWidth, null);
    }
    public void DrawRoundedRectangle(D2D1RoundedRect roundedRect, D2D1Brush brush, Single strokeWidth, D2D1StrokeStyle strokeStyle)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      var strokeStylePointer = null == strokeStyle ? IntPtr.Zero : strokeStyle.NativePointer;
      NativeHelper.CalliVoid(18, _nativePointer, &roundedRect, (void*)brushPointer, strokeWidth, (void*)strokeStylePointer);
    }
    public void FillRoundedRectangle(D2D1RoundedRect roundedRect, D2D1Brush brush)
    {
      var brushPointer = null == brush ? IntPtr.Zero : brush.NativePointer;
      NativeHelper.CalliVoid(19, _nativePointer, &roundedRect, (void*)brushPointer);
    }
    /// <summary>
    /// The string is copied into unmanaged memory as UTF-16, and text.Length is passed as the count
    /// in UTF-16 units, not counting the terminating zero that StringToHGlobalUni appends.
    /// </summary>
    public void DrawText(string text, ALBEMEX.DirectWrite.DWriteTextFormat textFormat, Rectangle2f layoutRect, D2D1Brush defaultForegroundBrush, D2D1DrawTextOptions options, ALBEMEX.DirectWrite.DWriteMeasuringMode measuringMode)
    {
      var textFormatPointer = null == textFormat ? IntPtr.Zero : textFormat.NativePointer;
      var defaultForegroundBrushPointer = null == defaultForegroundBrush ? IntPtr.Zero : defaultForegroundBrush.NativePointer;
      var textMem = Marshal.StringToHGlobalUni(text);
      // The option and measuring-mode enums are passed as plain Int32 values.
      NativeHelper.CalliVoid(27, _nativePointer, (void*)textMem, text.Length, (void*)textFormatPointer, &layoutRect, (void*)defaultForegroundBrushPointer, (Int32)options, (Int32)measuringMode);
      // The unmanaged copy is freed only after the native call has returned.
      Marshal.FreeHGlobal(textMem);
    }
    /// <summary>
    /// Unlike DrawText, no string is marshalled here: the layout object is passed as a pointer, and
    /// origin goes by value.
    /// </summary>
    public void DrawTextLayout(Vector2f origin, ALBEMEX.DirectWrite.DWriteTextLayout textLayout, D2D1Brush defaultForegroundBrush, D2D1DrawTextOptions options)
    {
      var textLayoutPointer = null == textLayout ? IntPtr.Zero : textLayout.NativePointer;
      var defaultForegroundBrushPointer = null == defaultForegroundBrush ? IntPtr.Zero : defaultForegroundBrush.NativePointer;
      NativeHelper.CalliVoid(28, _nativePointer, origin, (void*)textLayoutPointer, (void*)defaultForegroundBrushPointer, (Int32)options);
    }
    /// <summary>
    /// transform goes by the address of its parameter copy; GetTransform below fills a zeroed local
    /// the same way.
    /// </summary>
    public void SetTransform(Matrix3x2 transform)
    {
      NativeHelper.CalliVoid(30, this._nativePointer, &transform);
    }
    public Matrix3x2 GetTransform()
    {
      Matrix3x2 outMatrix3x2 = default(Matrix3x2);
      NativeHelper.CalliVoid(31, this._nativePointer, &outMatrix3x2);
      return outMatrix3x2;
    }
    public void SetAntialiasMode(D2D1AntialiasMode antialiasMode)
    {
      // Modes are sent as Int32, and the matching getters cast the Int32 result back to the enum.
      NativeHelper.CalliVoid(32, _nativePointer, (Int32)antialiasMode);
    }
    public D2D1AntialiasMode GetAntialiasMode()
    {
      return (D2D1AntialiasMode)NativeHelper.CalliInt32(33, _nativePointer);
    }
    public void SetTextAntialiasMode(D2D1TextAntialiasMode textAntialiasMode)
    {
      NativeHelper.CalliVoid(34, _nativePointer, (Int32)textAntialiasMode);
    }
    public D2D1TextAntialiasMode GetTextAntialiasMode()
    {
      return (D2D1TextAntialiasMode)NativeHelper.CalliInt32(35, _nativePointer);
    }
    public void SetTextRenderingParams(ALBEMEX.DirectWrite.DWriteRenderingParams textRenderingParams)
    {
      void* textRenderingParamsPointer = (void*)(null == textRenderingParams ? IntPtr.Zero : textRenderingParams.NativePointer);
      NativeHelper.CalliVoid(36, this._nativePointer, textRenderingParamsPointer);
    }
    /// <summary>
    /// A zero pointer written back by the native call gives null rather than a wrapper around
    /// nothing.
    /// </summary>
    public ALBEMEX.DirectWrite.DWriteRenderingParams GetTextRenderingParams()
    {
      IntPtr textRenderingParamsPointer = IntPtr.Zero;
      NativeHelper.CalliVoid(37, this._nativePointer, &textRenderingParamsPointer);
      return IntPtr.Zero == textRenderingParamsPointer ? null : new ALBEMEX.DirectWrite.DWriteRenderingParams(textRenderingParamsPointer);
    }
    /// <summary>
    /// Both tags go as 64-bit values in the order given.
    /// </summary>
    public void SetTags(Int64 tag1, Int64 tag2)
    {
      NativeHelper.CalliVoid(38, _nativePointer, tag1, tag2);
    }
    /// <summary>
    /// A null block is sent as a zero pointer; RestoreDrawingState below follows the same pattern
    /// with the next index.
    /// </summary>
    public void SaveDrawingState(D2D1DrawingStateBlock drawingStateBlock)
    {
      var drawingStateBlockPointer = null == drawingStateBlock ? IntPtr.Zero : drawingStateBlock.NativePointer;
      NativeHelper.CalliVoid(43, _nativePointer, (void*)drawingStateBlockPointer);
    }
    public void RestoreDrawingState(D2D1DrawingStateBlock drawingStateBlock)
    {
      var drawingStateBlockPointer = null == drawingStateBlock ? IntPtr.Zero : drawingStateBlock.NativePointer;
      NativeHelper.CalliVoid(44, _nativePointer, (void*)drawingStateBlockPointer);
    }
    /// <summary>
    /// Each push must be matched by a PopAxisAlignedClip within the same BeginDraw and EndDraw
    /// pair.
    /// </summary>
    public void PushAxisAlignedClip(Rectangle2f clipRect, D2D1AntialiasMode antialiasMode)
    {
      NativeHelper.CalliVoid(45, _nativePointer, &clipRect, (Int32)antialiasMode);
    }
    public void PopAxisAlignedClip()
    {
      NativeHelper.CalliVoid(46, _nativePointer);
    }
    public void Clear(Color clearColor)
    {
      NativeHelper.CalliVoid(47, _nativePointer, &clearColor);
    }

    /// <summary>
    /// Sends a zero pointer in place of a color address, using the same index as the overload
    /// above.
    /// </summary>
    public void Clear()
    {
      NativeHelper.CalliVoid(47, _nativePointer, (void*)IntPtr.Zero);
    }
    public void BeginDraw()
    {
      NativeHelper.CalliVoid(48, _nativePointer);
    }
    /// <summary>
    /// Both trailing outputs are zero pointers, so only the returned HRESULT reports how drawing
    /// went; unlike CreateSolidColorBrush, it is not passed through CheckError here.
    /// </summary>
    public HRESULT EndDraw()
    {
      return (HRESULT)NativeHelper.CalliInt32(49, _nativePointer, (void*)IntPtr.Zero, (void*)IntPtr.Zero);
    }
    public D2D1PixelFormat GetPixelFormat()
    {
      // The local is left unassigned; C# allows this because only its address is taken, and the
      // native call writes the value.
      D2D1PixelFormat d2d1PixelFormat;
      NativeHelper.CalliVoid(50, _nativePointer, &d2d1PixelFormat);
      return d2d1PixelFormat;
    }
    public void SetDpi(Vector2f dpi)
    {
      // X and Y go as two separate floats, while GetDpi reads them back through two addresses.
      NativeHelper.CalliVoid(51, _nativePointer, dpi.X, dpi.Y);
    }
    public Vector2f GetDpi()
    {
      Single dpiX, dpiY;
      NativeHelper.CalliVoid(52, _nativePointer, &dpiX, &dpiY);
      return new Vector2f(dpiX, dpiY);
    }
    /// <summary>
    /// The float size comes back through the address of an uninitialized local; GetPixelSize below
    /// does the same with an unsigned size.
    /// </summary>
    public Vector2f GetSize()
    {
      Vector2f size;
      NativeHelper.CalliVoid(53, _nativePointer, &size);
      return size;
    }
    public Vector2u GetPixelSize()
    {
      Vector2u size;
      NativeHelper.CalliVoid(54, _nativePointer, &size);
      return size;
    }
    /// <summary>
    /// The value comes back as the UInt32 return value rather than through an output address.
    /// </summary>
    public UInt32 GetMaximumBitmapSize()
    {
      return NativeHelper.CalliUInt32(55, _nativePointer);
    }
  }
}
