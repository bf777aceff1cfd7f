namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Field order and types follow the native render target properties layout. A DPI of 0 takes
    /// the system DPI.
    /// </summary>
    struct D2D1RenderTargetProperties
    {
        public readonly D2D1RenderTargetType Type;

        public readonly D2D1PixelFormat PixelFormat;

        public readonly float DpiX;

        public readonly float DpiY;

        public readonly D2D1RenderTargetUsage Usage;

        public readonly D2D1FeatureLevel MinLevel;

        /// <summary>
        /// Default target type, pixel format, DPI, usage and feature level.
        /// </summary>
        public static readonly D2D1RenderTargetProperties Default = new D2D1RenderTargetProperties(
            D2D1RenderTargetType.Default, new D2D1PixelFormat(0, D2D1AlphaMode.Unknown), 0, 0,
            D2D1RenderTargetUsage.None, D2D1FeatureLevel.Default);

        public D2D1RenderTargetProperties(D2D1RenderTargetType type, D2D1PixelFormat pixelFormat, float dpiX, float dpiY,
            D2D1RenderTargetUsage usage, D2D1FeatureLevel minLevel)
        {
            Type = type;
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
            Usage = usage;
            MinLevel = minLevel;
        }
    }
}
