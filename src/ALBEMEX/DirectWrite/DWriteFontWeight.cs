namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Weights from 100 to 950; the native call receives the number unchanged.
    /// </summary>
    internal enum DWriteFontWeight
    {
        Thin = 100,
        ExtraLight = 200,
        Light = 300,
        Normal = 400,
        Medium = 500,
        SemiBold = 600,
        Bold = 700,
        ExtraBold = 800,
        Black = 900,
        ExtraBlack = 950
    }
}
