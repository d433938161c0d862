/*
 * Data for one cut piece: part identity, material, counts, nesting rotation step and grade,
 * thickness and size, a mirror flag, colour and child shapes. Unlike the other shape models here,
 * it carries no property object. PartName and Material default to "0", both GUIDs default to
 * empty, and Shapes starts null.
 */
using System;
using System.Collections.Generic;

namespace ShapeReadWrite
{
    public class CutPieceMdm : IOShapeBase
    {
        public string PartName { get; set; } = "0";
        public string Material { get; set; } = "0";
        public Guid Guid { get; set; } = Guid.Empty;
        public Guid Guid1 { get; set; } = Guid.Empty;
        public int PartSuplusNum { get; set; }
        public int PartType { get; set; } = 0;
        public int TotalNum { get; set; }
        public double NestRotateStep { get; set; }
        public Int16 NestGrade { get; set; }
        public double PartThickness { get; set; }
        public double PartWidth { get; set; }
        public double PartHeight { get; set; }
        public bool IfMirrow { get; set; }
        public List<IOShapeBase> Shapes { get; set; }
        public int Clr { get; set; }
        public int CommEdgeType { get; set; } = 0;//0表示共边；1表示切割；2表示组合清边
        public int PartFitType { get; set; } = 2;//零件符合类型    0：不符合；1：自动符合；2：强制符合
    }
}
