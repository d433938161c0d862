/*
 * Builds a shape tree in memory and passes it with one view block to ReadWrite.WriteShapeBaseMdm.
 * It reads the file back through ReadShapeBaseMdm and walks the result with the recursive Print,
 * which picks one output line per shape type and then descends into that shape's child list. A
 * two-row IOTaskItem list makes the same trip through WriteTaskSchedule and ReadTaskSchedule. One
 * ReadWrite instance and one NspExtInfos value serve every call, and the file name comes from the
 * first argument or defaults to sample.nsp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ShapeReadWrite;

// Saves a shape document and a task schedule, opens both again and prints what came back.
string path = args.Length > 0 ? args[0] : "sample.nsp";
var rw = new ReadWrite();
// Distinct values in each view field make it easy to see in the printed header which ones survived
// the round trip.
var view = new NspExtInfos { Version1 = "1.0", Version2 = "1.0", nUnit = 0, nShowModel = 1, ShowItem = Guid.NewGuid(), viewX = 250, viewY = 120.5, viewScale = 1.5 };

// Turns (x, y) tuples into PList; the other three point lists start empty instead of null, as the
// tests' own helper does.
PlyMdm Ply(params (double x, double y)[] points) => new PlyMdm
{
    ShapeMdmProperty = new BaseShapeProperty(),
    PList = points.Select(p => new PointMdm(p.x, p.y)).ToList(),
    weilianPoints = new List<PointMdm>(),
    protectedPoints = new List<PointMdm>(),
    outsidePoints = new List<PointMdm>(),
};

var outline = Ply((0, 0), (100, 0), (100, 50), (0, 50));
// Four Buls for four points; the tests expect a reading to keep one Bul per segment, so the last 0
// here should not be printed back.
outline.Buls = new List<float> { 0, 0.5f, 0, 0 };
outline.leadInType = 4;
outline.leadInLength = 5;
// OriginShape nests a whole circle inside the polyline; Print handles it by calling itself with an
// "origin:" prefix.
outline.OriginShape = new CirMdm { ShapeMdmProperty = new BaseShapeProperty(), CenterP = new PointMdm(50, 25), r = 20 };
// Initialisers without new, as in PList = { ... }, call Add on lists PlySimpleMdm already holds
// rather than assigning new ones.
outline.OffsetMe = new PlySimpleMdm { PList = { new PointMdm(-1, -1), new PointMdm(101, -1), new PointMdm(101, 51) }, Buls = { 0, 0, 0 } };

// Its guid is reused below as the plate placement's NestElementName, which ties that placement to
// this part in the printed output.
var part = new PartMdm
{
    ShapeMdmProperty = new BaseShapePropertyEx { name = "bracket", guid = Guid.NewGuid() },
    Shapes = new List<IOShapeBase>
    {
        outline,
        new CirMdm { ShapeMdmProperty = new BaseShapeProperty { layer = '1' }, CenterP = new PointMdm(20, 25), r = 8 },
        new EllipseMdm { ShapeMdmProperty = new BaseShapeProperty { layer = '1' }, CenterP = new PointMdm(75, 25), MajorAxis = 12, MinorAxis = 6, Rotation = 0.3 },
        new PointProMdm { ShapeMdmProperty = new BaseShapeProperty(), Point = new PointMdm(0.1, 7.7) },
        new FlightCutMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "fly" }, Shapes = new List<PlyMdm> { Ply((0, 60), (100, 60)) }, FlightCutPLs = new List<PlyMdm> { Ply((0, 55), (100, 55)) } },
        new ComLMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "common" }, Shapes = new List<IOShapeBase> { Ply((100, 0), (100, 50)) } },
    },
};

// The part sits inside a group because a test shows a top-level circle is left out of a saved
// document while groups, cut pieces and plates are kept.
var document = new List<IOShapeBase>
{
    new GroupMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "group" }, Shapes = new List<IOShapeBase> { part } },
    new CutPieceMdm { PartName = "bracket", Material = "Q235", Guid = Guid.NewGuid(), TotalNum = 10, PartSuplusNum = 4, PartThickness = 6, PartWidth = 100, PartHeight = 50, Clr = 255, PartType = 1, Shapes = new List<IOShapeBase> { Ply((0, 0), (100, 0)) } },
    new PlateMdm
    {
        PlateName = "sheet 1", Guid = Guid.NewGuid(), PlateWidth = 1500, PlateLength = 3000, UtilizationRate = 0.62, PlateTotalNum = 1,
        Shapes = new List<IOShapeBase>(),
        LocationInfos = { new LocationInfo { NestElementName = part.ShapeMdmProperty.guid, Guid1 = Guid.NewGuid(), X = 10, Y = 20, RotateAngle = Math.PI / 2 } },
        BoardPnts = { new List<BoardPnt> { new BoardPnt { X = 0, Y = 0 }, new BoardPnt { X = 1500, Y = 0 }, new BoardPnt { X = 1500, Y = 3000 }, new BoardPnt { X = 0, Y = 3000 } } },
    },
};

rw.WriteShapeBaseMdm(document, path, view);
var shapes = rw.ReadShapeBaseMdm(path, out NspExtInfos readView);
Console.WriteLine($"Document {path}: V1={readView.Version1} V2={readView.Version2} unit={readView.nUnit} showModel={readView.nShowModel} showItem={readView.ShowItem} view=({readView.viewX}, {readView.viewY}) scale={readView.viewScale}");
foreach (var shape in shapes) Print(shape, "  ");

// Path.ChangeExtension swaps the extension of path for ReadWrite.strExtXml, so the schedule lands
// next to the document under the same base name.
string schedulePath = Path.ChangeExtension(path, ReadWrite.strExtXml);
var rows = new List<IOTaskItem>
{
    new IOTaskItem { Guid = Guid.NewGuid(), PartName = "bracket", FileName = path, Material = "Q235", Thickness = 6, Width = 100, Height = 50, PlanCount = 10, WorkCount = 4 },
    new IOTaskItem { Guid = Guid.NewGuid(), PartName = "plate", FileName = path, Material = "Q345", Thickness = 8, Width = 1500, Height = 3000, PlanCount = 2, WorkCount = 0 },
};
rw.WriteTaskSchedule(rows, schedulePath, view);
Console.WriteLine($"Schedule {schedulePath}:");
foreach (var row in rw.ReadTaskSchedule(schedulePath, out _))
    Console.WriteLine($"  {row.PartName} {row.Material} {row.Thickness} {row.Width}x{row.Height} planned {row.PlanCount}, worked {row.WorkCount}, file {row.FileName}");

// GetFullPath gives the printed path a directory even when path is a bare file name like the
// default sample.nsp.
string missing = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), "missing.nsp");
// A missing file is expected to give null, which ?. and ?? turn into the word null instead of an
// exception.
Console.WriteLine($"Open {missing}: {rw.ReadShapeBaseMdm(missing, out _)?.ToString() ?? "null"}");

static string Points(IEnumerable<PointMdm> points) => string.Join(" ", points.Select(p => $"({p.x}, {p.y})"));

// Prints one line for the shape, then recurses into its children with two more spaces of indent; a
// type with no case prints nothing and has no children.
static void Print(IOShapeBase shape, string indent)
{
    // Stays null for leaf shapes; the ?? at the end turns that into an empty sequence so the final
    // loop does nothing.
    IEnumerable<IOShapeBase> children = null;
    switch (shape)
    {
        case GroupMdm g: Console.WriteLine($"{indent}Group {g.ShapeMdmProperty.name}"); children = g.Shapes; break;
        case PartMdm p: Console.WriteLine($"{indent}Part {p.ShapeMdmProperty.name} {p.ShapeMdmProperty.guid}"); children = p.Shapes; break;
        case ComLMdm c: Console.WriteLine($"{indent}Common line {c.ShapeMdmProperty.name}"); children = c.Shapes; break;
        // Only Shapes are descended into, while FlightCutPLs are just counted; List<PlyMdm> fits
        // the IEnumerable<IOShapeBase> variable through covariance.
        case FlightCutMdm f: Console.WriteLine($"{indent}Flight cut {f.ShapeMdmProperty.name}, {f.FlightCutPLs.Count} source polyline(s)"); children = f.Shapes; break;
        case PlyMdm l:
            Console.WriteLine($"{indent}Polyline {Points(l.PList)} bulges [{string.Join(", ", l.Buls)}] lead-in type {l.leadInType} length {l.leadInLength}");
            if (l.OriginShape != null) Print(l.OriginShape, indent + "  origin: ");
            // OffsetMe is a PlySimpleMdm rather than a shape, so only its points are printed.
            if (l.OffsetMe != null) Console.WriteLine($"{indent}  offset copy: {Points(l.OffsetMe.PList)}");
            break;
        case CirMdm c: Console.WriteLine($"{indent}Circle centre ({c.CenterP.x}, {c.CenterP.y}) r={c.r} layer {c.ShapeMdmProperty.layer}"); break;
        case EllipseMdm e: Console.WriteLine($"{indent}Ellipse centre ({e.CenterP.x}, {e.CenterP.y}) axes {e.MajorAxis}/{e.MinorAxis} rotation {e.Rotation}"); break;
        case PointProMdm pt: Console.WriteLine($"{indent}Point ({pt.Point.x}, {pt.Point.y})"); break;
        case CutPieceMdm cp: Console.WriteLine($"{indent}Cut piece {cp.PartName} {cp.Material} {cp.PartThickness} {cp.PartWidth}x{cp.PartHeight}, {cp.PartSuplusNum} of {cp.TotalNum} left, colour {cp.Clr}, type {cp.PartType}"); children = cp.Shapes; break;
        case PlateMdm pl:
            Console.WriteLine($"{indent}Plate {pl.PlateName} {pl.PlateWidth}x{pl.PlateLength} utilization {pl.UtilizationRate}");
            // Placements and outline loops are not shapes, so they are printed inline here rather
            // than through Print.
            foreach (var at in pl.LocationInfos) Console.WriteLine($"{indent}  placement {at.NestElementName} at ({at.X}, {at.Y}) angle {at.RotateAngle}");
            foreach (var loop in pl.BoardPnts) Console.WriteLine($"{indent}  outline {string.Join(" ", loop.Select(b => $"({b.X}, {b.Y})"))}");
            children = pl.Shapes;
            break;
    }
    foreach (var child in children ?? Enumerable.Empty<IOShapeBase>()) Print(child, indent + "  ");
}
