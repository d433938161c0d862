/*
 * Ellipse model: a centre, major and minor axes, a rotation, and the shared base shape properties.
 */
namespace ShapeReadWrite
{
    /// <summary>
    /// 椭圆
    /// </summary>
    public class EllipseMdm:IOShapeBase
    { 
        public PointMdm CenterP ;
	    public double MajorAxis;
	    public double MinorAxis ;
	    public double Rotation;
        public BaseShapeProperty ShapeMdmProperty { get; set; }
    }
}
