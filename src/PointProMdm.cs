/*
 * Point shape model: a single point plus the shared base properties.
 */
namespace ShapeReadWrite
{ 
    public class PointProMdm : IOShapeBase
    { 
        public BaseShapeProperty ShapeMdmProperty { get; set; }
        public PointMdm Point { get; set; } 
    } 
}
