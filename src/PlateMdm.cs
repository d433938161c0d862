/*
 * Plate model with a name, two GUIDs, a grade, a rectangle flag, processed and total part counts,
 * width, length, utilisation rate and child shapes. Board points are stored as a list of point
 * lists, each point having X, Y and a Bul value. LocationInfos records, for each nested element
 * GUID, a position, rotation angle and mirror flag. Both of these collections start empty, while
 * Shapes starts null.
 */
using System;
using System.Collections.Generic;

namespace ShapeReadWrite
{
    /// <summary>
    /// 板
    /// </summary>
    public class PlateMdm : IOShapeBase
    { 
        public string PlateName { get; set; }
        public Guid Guid { get; set; } = Guid.Empty;
        public Guid Guid_00 { get; set; } = Guid.Empty;
        public int PlateGrade { get; set; } = 2;
        /// <summary>
        /// 是否矩形
        /// </summary>
        public bool IsRectangle { get; set; }
        /// <summary>
        /// 板上零件已加工数量
        /// </summary>
        public uint PlateProcessedNum { get; set; }
        /// <summary>
        /// 板上零件总数量
        /// </summary>
        public uint PlateTotalNum { get; set; }
        /// <summary>
        /// 板宽度
        /// </summary>
        public double PlateWidth { get; set; }
        /// <summary>
        /// 板长度（不算余料）
        /// </summary>
        public double PlateLength { get; set; }
        public double UtilizationRate { get; set; }
        public List<IOShapeBase> Shapes { get; set; }
        /// <summary>
        /// Each inner list holds its own sequence of points, so several outlines can be stored.
        /// </summary>
        public List<List<BoardPnt>> BoardPnts { get; set; } = new List<List<BoardPnt>>();
        public List<LocationInfo> LocationInfos { get; set; } = new List<LocationInfo>();
    }

    /// <summary>
    /// Because LocationInfo is a struct, an item read from the list is a copy; changing it does not
    /// change the list entry until it is assigned back.
    /// </summary>
    public struct LocationInfo
    {
        public Guid NestElementName { get; set; }
        public Guid Guid1 { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double RotateAngle { get; set; }
        public bool Mirrow { get; set; }
    }

    public struct BoardPnt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public float Bul { get; set; }
    }
}
