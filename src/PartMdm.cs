/*
 * Part model: extended properties and its child shapes. Shapes is a field, not a property, and
 * starts null.
 */
using System.Collections.Generic;

namespace ShapeReadWrite
{
    /// <summary>
    /// 零件
    /// </summary>
    public class PartMdm : IOShapeBase
    { 
        public BaseShapePropertyEx ShapeMdmProperty { get; set; }
        public List<IOShapeBase> Shapes;
    }
}
