/*
 * Window state values, where None is 0 and Occluded is explicitly 1.
 */
namespace ALBEMEX.Direct2D
{
    internal enum D2D1WindowState
    {
        None = 0,
        Occluded = 1
    }
}
