/*
 * Round-trip tests for ReadWrite write shape documents or task schedules into a temporary
 * directory, read them back and compare fields. Each test class instance holds one ReadWrite, one
 * fresh directory and one NspExtInfos view. xUnit builds a new instance for each test and calls
 * Dispose afterwards. The helpers Ply, Circle and Xy build polylines and circles with their lists
 * filled and turn point lists into comparable strings. Besides whole files, several tests feed
 * single XElements through paired Create and Read methods, and failed reads are checked through
 * ErrStr.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ShapeReadWrite;
using Xunit;

namespace ShapeReadWrite.Tests
{
    public class ReadWriteTests : IDisposable
    {
        /// <summary>
        /// One ReadWrite per test instance; the ErrStr checks read its state after the last call
        /// made on it.
        /// </summary>
        readonly ReadWrite rw = new ReadWrite();
        /// <summary>
        /// Each test instance gets its own uniquely named temporary subdirectory, so tests that use
        /// the same file names do not collide.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("shapereadwrite").FullName;
        /// <summary>
        /// Each view field holds a non-default value, including a negative viewY, so a read value
        /// cannot pass just by matching a default.
        /// </summary>
        readonly NspExtInfos view = new NspExtInfos { Version1 = "1.2", Version2 = "3.4", nUnit = 2, nShowModel = 1, ShowItem = Guid.NewGuid(), viewX = 12.5, viewY = -3.25, viewScale = 0.75 };

        /// <summary>
        /// The recursive delete removes every file the test wrote along with the directory.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Takes flat x, y pairs: Ply(0, 0, 10, 0, 10, 5) gives points (0,0), (10,0) and (10,5),
        /// and an odd trailing value is dropped by the integer division. The other three point
        /// lists start empty, not null.
        /// </summary>
        static PlyMdm Ply(params double[] xy) => new PlyMdm
        {
            ShapeMdmProperty = new BaseShapeProperty(),
            PList = Enumerable.Range(0, xy.Length / 2).Select(i => new PointMdm(xy[2 * i], xy[2 * i + 1])).ToList(),
            weilianPoints = new List<PointMdm>(),
            protectedPoints = new List<PointMdm>(),
            outsidePoints = new List<PointMdm>(),
        };

        static CirMdm Circle(double x, double y, double r) => new CirMdm { ShapeMdmProperty = new BaseShapeProperty(), CenterP = new PointMdm(x, y), r = r };

        /// <summary>
        /// Joins points as "x,y" separated by spaces so a whole list compares as one string, for
        /// example "0,0 10,0 10,5".
        /// </summary>
        static string Xy(IEnumerable<PointMdm> points) => string.Join(" ", points.Select(p => $"{p.x},{p.y}"));

        [Fact]
        public void Document_saved_and_opened_gives_back_every_shape_and_the_view_settings()
        {
            // Every PlyMdm field gets a non-default value, so a field that fails to round-trip
            // shows up as a mismatch.
            var ply = Ply(0, 0, 10, 0, 10, 5);
            ply.ShapeMdmProperty = new BaseShapeProperty { sele = true, layer = '1', tlayer = 3, tlayerb = "b", note = '7' };
            ply.Buls = new List<float> { 0.5f, -0.25f, 0 };
            ply.offsetDis = 1.5f; ply.offsetType = 1; ply.offsetAngleType = 2; ply.weilianlength = 4; ply.overburnLength = 0.5;
            ply.maxProtectedAng = 2; ply.outsideType = 1; ply.outsideLength = 3; ply.isWeilianPl = true; ply.isWeilianCCW = true;
            ply.IsWeilianAddLead = true; ply.AutoLeadIn = false; ply.IsEdgeStart = true;
            ply.leadInType = 4; ply.leadInAngle = 0.5; ply.leadInLength = 6; ply.leadInR = 2;
            ply.leadOutType = 3; ply.leadOutAngle = 0.25; ply.leadOutLength = 7; ply.leadOutR = 1;
            ply.weilianPoints.Add(new PointMdm(1, 2));
            ply.protectedPoints.Add(new PointMdm(3, 4));
            ply.outsidePoints.Add(new PointMdm(5, 6));
            ply.OriginShape = Circle(5, 2.5, 1);
            ply.OffsetMe = new PlySimpleMdm { PList = { new PointMdm(-1, -1), new PointMdm(11, -1) }, Buls = { 0.1f, 0 } };
            var edge = Guid.NewGuid();
            var part = new PartMdm
            {
                ShapeMdmProperty = new BaseShapePropertyEx { name = "part", guid = Guid.NewGuid(), clr = 42, partNsetInfo = "3", EdgeGuids = new List<Guid> { edge } },
                Shapes = new List<IOShapeBase>
                {
                    ply,
                    Circle(0.1, 0.2, 0.3),
                    new EllipseMdm { ShapeMdmProperty = new BaseShapeProperty(), CenterP = new PointMdm(1, 2), MajorAxis = 3, MinorAxis = 1, Rotation = 0.4 },
                    new PointProMdm { ShapeMdmProperty = new BaseShapeProperty(), Point = new PointMdm(0.1, 7.7) },
                    new FlightCutMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "fly" }, Shapes = new List<PlyMdm> { Ply(0, 1, 2, 1) }, FlightCutPLs = new List<PlyMdm> { Ply(0, 3, 2, 3) } },
                    new ComLMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "coml" }, Shapes = new List<IOShapeBase> { Ply(9, 9, 8, 8) } },
                },
            };
            var cutPiece = new CutPieceMdm
            {
                PartName = "piece", Material = "steel", Guid = Guid.NewGuid(), Guid1 = Guid.NewGuid(), PartSuplusNum = 3, TotalNum = 9, NestRotateStep = 0.5, NestGrade = 4,
                CommEdgeType = 1, PartFitType = 0, PartThickness = 6, PartWidth = 120, PartHeight = 80, IfMirrow = true, Clr = 255, PartType = 2, Shapes = new List<IOShapeBase> { Ply(0, 0, 1, 1) },
            };
            var location = new LocationInfo { NestElementName = Guid.NewGuid(), Guid1 = Guid.NewGuid(), X = 10, Y = 20, RotateAngle = 0.3, Mirrow = true };
            var plate = new PlateMdm
            {
                PlateName = "plate", Guid = Guid.NewGuid(), Guid_00 = Guid.NewGuid(), PlateGrade = 5, IsRectangle = false, PlateProcessedNum = 2, PlateTotalNum = 7,
                PlateWidth = 1500, PlateLength = 3000, UtilizationRate = 0.62, Shapes = new List<IOShapeBase> { Circle(1, 1, 1) }, LocationInfos = { location },
                BoardPnts = { new List<BoardPnt> { new BoardPnt { X = 0, Y = 0, Bul = 0.5f }, new BoardPnt { X = 1500, Y = 0.1 } } },
            };
            string path = Path.Combine(dir, "doc.nsp");

            // The part goes inside a group because only groups, cut pieces and plates are expected
            // to stay at the top level of a saved document.
            Assert.True(rw.WriteShapeBaseMdm(new IOShapeBase[] { new GroupMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "group" }, Shapes = new List<IOShapeBase> { part } }, cutPiece, plate }, path, view));
            // ToList lets the three items be indexed in the order they were written.
            var read = rw.ReadShapeBaseMdm(path, out NspExtInfos v).ToList();

            // Packing all eight view fields into one tuple compares them in a single assertion.
            Assert.Equal((view.Version1, view.Version2, view.nUnit, view.nShowModel, view.ShowItem, view.viewX, view.viewY, view.viewScale), (v.Version1, v.Version2, v.nUnit, v.nShowModel, v.ShowItem, v.viewX, v.viewY, v.viewScale));
            Assert.Equal(3, read.Count);
            var group = Assert.IsType<GroupMdm>(read[0]);
            Assert.Equal("group", group.ShapeMdmProperty.name);
            // Assert.Single both checks that the group holds exactly one child and returns that
            // child for the type check.
            var p = Assert.IsType<PartMdm>(Assert.Single(group.Shapes));
            Assert.Equal(("part", part.ShapeMdmProperty.guid, 42, "3", edge), (p.ShapeMdmProperty.name, p.ShapeMdmProperty.guid, p.ShapeMdmProperty.clr, p.ShapeMdmProperty.partNsetInfo, Assert.Single(p.ShapeMdmProperty.EdgeGuids)));
            Assert.Equal(6, p.Shapes.Count);

            var l = Assert.IsType<PlyMdm>(p.Shapes[0]);
            Assert.Equal((true, '1', (byte)3, "b", '7'), (l.ShapeMdmProperty.sele, l.ShapeMdmProperty.layer, l.ShapeMdmProperty.tlayer, l.ShapeMdmProperty.tlayerb, l.ShapeMdmProperty.note));
            Assert.Equal((1.5f, 1, 2, 4d, 0.5, 2d, 1, 3d, true, true, true, false, true),
                (l.offsetDis, l.offsetType, l.offsetAngleType, l.weilianlength, l.overburnLength, l.maxProtectedAng, l.outsideType, l.outsideLength, l.isWeilianPl, l.isWeilianCCW, l.IsWeilianAddLead, l.AutoLeadIn, l.IsEdgeStart));
            Assert.Equal((4, 0.5, 6d, 2d, 3, 0.25, 7d, 1d), (l.leadInType, l.leadInAngle, l.leadInLength, l.leadInR, l.leadOutType, l.leadOutAngle, l.leadOutLength, l.leadOutR));
            Assert.Equal(("0,0 10,0 10,5", "1,2", "3,4", "5,6"), (Xy(l.PList), Xy(l.weilianPoints), Xy(l.protectedPoints), Xy(l.outsidePoints)));
            // Three points make two segments, so the read list holds two Buls and the trailing 0
            // that was written is not expected back.
            Assert.Equal(new[] { 0.5f, -0.25f }, l.Buls);
            var origin = Assert.IsType<CirMdm>(l.OriginShape);
            Assert.Equal((5d, 2.5, 1d), (origin.CenterP.x, origin.CenterP.y, origin.r));
            Assert.Equal("-1,-1 11,-1", Xy(l.OffsetMe.PList));
            // The same rule applies to the offset copy: two points, one Bul.
            Assert.Equal(new[] { 0.1f }, l.OffsetMe.Buls);

            var c = Assert.IsType<CirMdm>(p.Shapes[1]);
            Assert.Equal((0.1, 0.2, 0.3), (c.CenterP.x, c.CenterP.y, c.r));
            var e = Assert.IsType<EllipseMdm>(p.Shapes[2]);
            Assert.Equal((1d, 2d, 3d, 1d, 0.4), (e.CenterP.x, e.CenterP.y, e.MajorAxis, e.MinorAxis, e.Rotation));
            var pt = Assert.IsType<PointProMdm>(p.Shapes[3]);
            Assert.Equal((0.1, 7.7), (pt.Point.x, pt.Point.y));
            var f = Assert.IsType<FlightCutMdm>(p.Shapes[4]);
            Assert.Equal(("fly", "0,1 2,1", "0,3 2,3"), (f.ShapeMdmProperty.name, Xy(Assert.Single(f.Shapes).PList), Xy(Assert.Single(f.FlightCutPLs).PList)));
            var coml = Assert.IsType<ComLMdm>(p.Shapes[5]);
            Assert.Equal(("coml", "9,9 8,8"), (coml.ShapeMdmProperty.name, Xy(Assert.IsType<PlyMdm>(Assert.Single(coml.Shapes)).PList)));

            var cp = Assert.IsType<CutPieceMdm>(read[1]);
            // Casts and suffixes such as (short)4 give each literal the same type as the value it
            // is compared with, so both tuples share one type.
            Assert.Equal((cutPiece.PartName, cutPiece.Material, cutPiece.Guid, cutPiece.Guid1, 3, 9, 0.5, (short)4, 1, 0, 6d, 120d, 80d, true, 255, 2),
                (cp.PartName, cp.Material, cp.Guid, cp.Guid1, cp.PartSuplusNum, cp.TotalNum, cp.NestRotateStep, cp.NestGrade, cp.CommEdgeType, cp.PartFitType, cp.PartThickness, cp.PartWidth, cp.PartHeight, cp.IfMirrow, cp.Clr, cp.PartType));
            Assert.Equal("0,0 1,1", Xy(Assert.IsType<PlyMdm>(Assert.Single(cp.Shapes)).PList));

            var pl = Assert.IsType<PlateMdm>(read[2]);
            Assert.Equal((plate.PlateName, plate.Guid, plate.Guid_00, 5, false, 2u, 7u, 1500d, 3000d, 0.62),
                (pl.PlateName, pl.Guid, pl.Guid_00, pl.PlateGrade, pl.IsRectangle, pl.PlateProcessedNum, pl.PlateTotalNum, pl.PlateWidth, pl.PlateLength, pl.UtilizationRate));
            Assert.IsType<CirMdm>(Assert.Single(pl.Shapes));
            Assert.Equal(location, Assert.Single(pl.LocationInfos));
            Assert.Equal(plate.BoardPnts[0], Assert.Single(pl.BoardPnts));
        }

        [Fact]
        public void Document_that_cannot_be_opened_gives_null()
        {
            // A missing file gives null without setting ErrStr, which tells it apart from a file
            // that exists but cannot be read.
            Assert.Null(rw.ReadShapeBaseMdm(Path.Combine(dir, "missing.nsp"), out _));
            Assert.Null(rw.ErrStr);

            string path = Path.Combine(dir, "nounit.nsp");
            // This root has V1 but no unit attribute, and the read is expected to give null and
            // leave the text of an ArgumentNullException in ErrStr.
            File.WriteAllText(path, "<root V1=\"1\"><GroupNode/></root>");
            Assert.Null(rw.ReadShapeBaseMdm(path, out _));
            Assert.StartsWith("System.ArgumentNullException:", rw.ErrStr);
        }

        [Fact]
        public void Document_without_versions_part_names_or_property_blocks_opens_and_saves_again()
        {
            string path = Path.Combine(dir, "old.nsp");
            // The root has only unit, CutPieceInfo is empty, and neither node has a name or a
            // property block. The missing names are expected back as empty strings, not null, and
            // the result must save again.
            File.WriteAllText(path, "<root unit=\"0\"><CutPieceNode><CutPieceInfo/><shapes/></CutPieceNode><GroupNode><shapes/></GroupNode></root>");
            var read = rw.ReadShapeBaseMdm(path, out NspExtInfos v)?.ToList();

            Assert.Equal("", Assert.IsType<CutPieceMdm>(read[0]).PartName);
            Assert.Equal("", Assert.IsType<GroupMdm>(read[1]).ShapeMdmProperty.name);
            // Writes back over the same file, using the view read from a root that had no version
            // attributes.
            Assert.True(rw.WriteShapeBaseMdm(read, path, v));
        }

        [Fact]
        public void Task_schedule_saved_and_opened_gives_back_its_rows_and_fails_as_null()
        {
            var rows = new[]
            {
                new IOTaskItem { Guid = Guid.NewGuid(), PartName = "a", FileName = "a.nsp", Material = "steel", Thickness = 6, Width = 10.5, Height = 20, PlanCount = 5, WorkCount = 2 },
                new IOTaskItem { Guid = Guid.NewGuid(), PartName = "b", FileName = "b.nsp", Material = "alu", Thickness = 2, Width = 1, Height = 3, PlanCount = 1, WorkCount = 0 },
            };
            string path = Path.Combine(dir, "tasks.xml");

            Assert.True(rw.WriteTaskSchedule(rows, path, view));
            var read = rw.ReadTaskSchedule(path, out NspExtInfos v).ToList();

            Assert.Equal((view.Version1, view.nUnit, view.ShowItem, view.viewScale), (v.Version1, v.nUnit, v.ShowItem, v.viewScale));
            // Rows are compared as tuple sequences, so order matters as well as values.
            Assert.Equal(rows.Select(r => (r.Guid, r.PartName, r.FileName, r.Material, r.Thickness, r.Width, r.Height, r.PlanCount, r.WorkCount)),
                read.Select(r => (r.Guid, r.PartName, r.FileName, r.Material, r.Thickness, r.Width, r.Height, r.PlanCount, r.WorkCount)));

            // A default NspExtInfos with no values set is also expected to save.
            Assert.True(rw.WriteTaskSchedule(rows, path, new NspExtInfos()));
            Assert.Null(rw.ReadTaskSchedule(Path.Combine(dir, "missing.xml"), out _));
            Assert.Null(rw.ErrStr);
            // A schedule root with no attributes is expected to fail like the unit-less document,
            // leaving an ArgumentNullException text in ErrStr.
            File.WriteAllText(path, "<TaskSchedule><ItemList/></TaskSchedule>");
            Assert.Null(rw.ReadTaskSchedule(path, out _));
            Assert.StartsWith("System.ArgumentNullException:", rw.ErrStr);
        }

        [Fact]
        public void Shape_and_task_row_turn_into_an_element_and_back()
        {
            // CreateNode and ReadNode work on one XElement, with no file or view involved.
            var node = rw.CreateNode(new EllipseMdm { ShapeMdmProperty = new BaseShapeProperty { layer = 'A' }, CenterP = new PointMdm(1, 2), MajorAxis = 4, MinorAxis = 3, Rotation = 1 });
            var e = Assert.IsType<EllipseMdm>(rw.ReadNode(node));
            Assert.Equal(('A', 1d, 2d, 4d, 3d, 1d), (e.ShapeMdmProperty.layer, e.CenterP.x, e.CenterP.y, e.MajorAxis, e.MinorAxis, e.Rotation));
            // An element name that ReadNode does not recognise gives null rather than an
            // exception.
            Assert.Null(rw.ReadNode(new XElement("TextNode")));

            // Only Guid, PartName and PlanCount are set, and the unset strings are expected back
            // as empty strings.
            var row = rw.ReadTaskNode(rw.CreateTaskNode(new IOTaskItem { Guid = Guid.NewGuid(), PartName = "p", PlanCount = 3 }));
            Assert.Equal(("p", "", "", 3), (row.PartName, row.FileName, row.Material, row.PlanCount));
        }

        [Fact]
        public void Document_keeps_only_groups_cut_pieces_and_plates_and_known_elements()
        {
            string path = Path.Combine(dir, "top.nsp");
            var group = new GroupMdm { ShapeMdmProperty = new BaseShapePropertyEx { name = "g" }, Shapes = new List<IOShapeBase>() };
            // The circle is a top-level item of a kind the writer is expected to drop, so only the
            // group element reaches the file.
            rw.WriteShapeBaseMdm(new IOShapeBase[] { Circle(1, 1, 1), group }, path, view);
            var doc = XDocument.Load(path);
            Assert.Single(doc.Root.Elements());

            // An unknown element placed before the group is expected to be skipped on reading,
            // which leaves the group as the single item.
            doc.Root.AddFirst(new XElement("TextNode"));
            doc.Save(path);
            Assert.Equal("g", Assert.IsType<GroupMdm>(Assert.Single(rw.ReadShapeBaseMdm(path, out _))).ShapeMdmProperty.name);
        }

        [Fact]
        public void Property_block_drops_edge_entries_that_are_no_guid()
        {
            var g = Guid.NewGuid();
            // The attribute holds a non-guid entry, the guid and an empty entry after the trailing
            // comma; only the guid is expected to survive.
            var node = new XElement("PartNode", new XElement("CommonProperty", new XAttribute("partEdgeGuids", $"a,{g},")), new XElement("shapes"));
            var part = Assert.IsType<PartMdm>(rw.ReadNode(node));
            Assert.Equal(new[] { g }, part.ShapeMdmProperty.EdgeGuids);
        }

        [Fact]
        public void Polyline_reads_one_bulge_per_segment_and_a_short_offset_copy_as_null()
        {
            // Four points with a single Bul, plus a one-point offset copy, test both the padding
            // rule and the short-copy rule.
            var ply = Ply(0, 0, 1, 0, 1, 1, 0, 1);
            ply.Buls = new List<float> { 0.1f };
            ply.OffsetMe = new PlySimpleMdm { PList = { new PointMdm(5, 5) }, Buls = { 0.3f } };

            var read = rw.ReadPlyNode(rw.CreatePlyNode(ply));

            // Four points make three segments: the written 0.1 comes first and the two missing
            // Buls are filled with 0.
            Assert.Equal(new[] { 0.1f, 0, 0 }, read.Buls);
            // An offset copy with one point is expected to read as null rather than as a one-point
            // list.
            Assert.Null(read.OffsetMe);
        }

        [Fact]
        public void Plate_without_board_points_reads_them_as_null_and_one_with_shapes_gets_a_guid()
        {
            var empty = rw.CreatePlateNode(new PlateMdm { PlateName = "empty" });
            // Removing PlateBoardPnts checks that its absence reads as null, not as an empty list.
            empty.Element("PlateBoardPnts").Remove();
            var read = rw.ReadPlateNode(empty);
            Assert.Null(read.BoardPnts);
            // With no Guid set and no shapes, the Guid stays empty.
            Assert.Equal(Guid.Empty, read.Guid);

            var full = rw.ReadPlateNode(rw.CreatePlateNode(new PlateMdm { PlateName = "full", Shapes = new List<IOShapeBase> { Circle(0, 0, 1) } }));
            // With shapes present, the trip through CreatePlateNode and ReadPlateNode is expected
            // to give the plate a non-empty Guid, though none was set.
            Assert.NotEqual(Guid.Empty, full.Guid);
        }
    }
}
