namespace ALBEMEX.DirectWrite
{
    /// <summary>
    /// Undefined is 0 and the stretches run from UltraCondensed 1 to UltraExpanded 9, by
    /// declaration order.
    /// </summary>
    internal enum DWriteFontStretch
    {
        Undefined,
        UltraCondensed,
        ExtraCondensed,
        Condensed,
        SemiCondensed,
        Normal,
        SemiExpanded,
        Expanded,
        ExtraExpanded,
        UltraExpanded
    }
}
