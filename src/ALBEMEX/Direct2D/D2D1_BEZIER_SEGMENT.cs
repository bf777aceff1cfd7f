/*
 * Three Vector2f points laid out in declared order, so point1, point2 and point3 sit consecutively
 * in memory.
 */
namespace ALBEMEX.Direct2D
{
    internal struct D2D1_BEZIER_SEGMENT
    {
        public Vector2f point1;
        public Vector2f point2;
        public Vector2f point3;
    }
}
