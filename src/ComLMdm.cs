/*
 * Composite shape model that holds extended properties and a list of nested child shapes of any
 * kind.
 */
using System.Collections.Generic;

namespace ShapeReadWrite
{
    /// <summary>
    /// 组合图元
    /// </summary>
    public class ComLMdm : IOShapeBase
    { 
        public BaseShapePropertyEx ShapeMdmProperty { get; set; }
        public List<IOShapeBase> Shapes { get; set; }
    }
}
