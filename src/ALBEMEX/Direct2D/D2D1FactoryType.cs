/*
 * Factory threading choice, where SingleThreaded is 0 and MultiThreaded is 1 by declaration order.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1FactoryType
    {
        SingleThreaded,
        MultiThreaded
    }
}
