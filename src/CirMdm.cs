/*
 * Circle model: a centre point, a radius and the shared base shape properties.
 */
namespace ShapeReadWrite
{
    /// <summary>
    /// 圆
    /// </summary>
    public class CirMdm : IOShapeBase
    { 
        public PointMdm CenterP;
        public double r;
        public BaseShapeProperty ShapeMdmProperty { get; set; }
    }
}
