/*
 * DirectWrite factory sharing modes, where Shared is 0 and Isolated is 1.
 */
namespace ALBEMEX.DirectWrite
{
    internal enum DWriteFactoryType
    {
        Shared,
        Isolated
    }
}
