namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// The DXGI format code (0 lets the target choose) followed by the alpha mode.
    /// </summary>
    struct D2D1PixelFormat
    {
        public readonly uint Format;

        public readonly D2D1AlphaMode AlphaMode;

        public D2D1PixelFormat(uint format, D2D1AlphaMode alphaMode)
        {
            Format = format;
            AlphaMode = alphaMode;
        }
    }
}
