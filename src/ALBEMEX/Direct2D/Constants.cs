namespace ALBEMEX.Direct2D
{
    /// <summary>
    /// Values are passed to Direct2D as-is and must keep these numbers.
    /// </summary>
    enum D2D1AlphaMode
    {
        Unknown = 0,
        Premultiplied = 1,
        Straight = 2,
        Ignore = 3
    }

    /// <summary>
    /// PerPrimitive smooths edges; Aliased turns antialiasing off.
    /// </summary>
    enum D2D1AntialiasMode
    {
        PerPrimitive = 0,
        Aliased = 1
    }

    /// <summary>
    /// Line end shapes; the numbers must match the native enumeration.
    /// </summary>
    enum D2D1CapStyle
    {
        Flat = 0,
        Square = 1,
        Round = 2,
        Triangle = 3
    }

    /// <summary>
    /// Custom requires a separately supplied dash pattern; the other styles are predefined.
    /// </summary>
    enum D2D1DashStyle
    {
        /// <summary>
        /// A solid line.
        /// </summary>        
        Solid = 0,

        /// <summary>
        /// A dashed line.
        /// </summary>        
        Dash = 1,

        /// <summary>
        /// A dotted line.
        /// </summary>        
        Dot = 2,

        /// <summary>
        /// A pattern of alternating dashes and dots.
        /// </summary>        
        DashDot = 3,

        /// <summary>
        /// A pattern of alternating dashes and double dots.
        /// </summary>        
        DashDotDot = 4,

        /// <summary>
        /// A user-defined dash style.
        /// </summary>        
        Custom = 5
    }

    /// <summary>
    /// Specifies the minimum debug level the debug layer reports to the debug output channel.
    /// </summary>
    enum D2D1DebugLevel
    {
        /// <summary>
        /// No debug output will be produced.
        /// </summary>
        None = 0,

        /// <summary>
        /// Errors will be output to the debug stream.
        /// </summary>
        Error = 1,

        /// <summary>
        /// Warning and error output will be output to the debug stream.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Diagnostic information, warnings, and errors will be output to the debug stream.
        /// </summary>
        Information = 3
    }
}
