/*
 * Group model: extended properties plus a list of child shapes of any kind.
 */
using System.Collections.Generic;

namespace ShapeReadWrite
{
    /// <summary>
    /// 组
    /// </summary>
    public class GroupMdm : IOShapeBase
    { 
        public BaseShapePropertyEx ShapeMdmProperty { get; set; }
        public List<IOShapeBase> Shapes { get; set; }
    }
}
