/*
 * Line spacing methods numbered 0 to 2 in declaration order, with Default as 0.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteLineSpacingMethod
    {
        Default,
        Uniform,
        Proportional
    }
}
