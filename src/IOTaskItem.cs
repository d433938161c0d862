/*
 * Plain record for one task entry: the part GUID and name, the file name, material, thickness,
 * width and height, and the planned and worked counts.
 */
using System;


namespace ShapeReadWrite
{
    public class IOTaskItem
    {
        public Guid Guid { get; set; }
        public string PartName { get; set; }
        public string FileName { get; set; }
        public string Material { get; set; }
        public double Thickness { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int PlanCount { get; set; }
        public int WorkCount { get; set; }
    }
}
