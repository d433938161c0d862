/*
 * Holds one pair of double coordinates as public x and y fields, set directly or through the
 * two-argument constructor.
 */
namespace ShapeReadWrite
{
    /// <summary>
    /// 点
    /// </summary>
    public class PointMdm
    {
        public double x;
        public double y;

        public PointMdm()
        {
        }

        public PointMdm(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
