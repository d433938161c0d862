/*
 * Flight-cut shape model that holds extended properties, its list of polylines, and a second
 * polyline list kept beside them.
 */
using System.Collections.Generic;

namespace ShapeReadWrite
{
    /// <summary>
    /// 飞切图元
    /// </summary>
    public class FlightCutMdm : IOShapeBase
    { 
        public BaseShapePropertyEx ShapeMdmProperty { get; set; }

        public List<PlyMdm> Shapes { get; set; }
        public List<PlyMdm> FlightCutPLs { get; set; }//添加飞切后的原始闭合PLY
    }
}
