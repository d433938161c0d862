/*
 * Converts the program's shape model to XML with LINQ to XML and back, for two kinds of file: a
 * task schedule whose TaskSchedule root holds an ItemList of TaskItem elements, and a shape
 * document whose root element holds group, cut-piece and plate nodes. Both roots carry the same
 * view attributes, which are copied to and from an NspExtInfos. CreateNode and ReadNode send each
 * object or element to its type's writer or reader. The container types (part, group, common line,
 * cut piece, plate) call back into CreateNode and ReadNode for their children, so nesting
 * recurses. Readers fill absent attributes with fixed defaults, and the file-level reads return
 * null on a missing file or, after setting ErrStr, on any exception.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace ShapeReadWrite
{
    /// <summary>
    /// Every element and attribute name in the XML comes from the constants below. Changing a
    /// constant's value changes the file format, and files already written with the old name no
    /// longer read back into that field.
    /// </summary>
    public class ReadWrite
    {
        /// <summary>
        /// Only the catch blocks of ReadTaskSchedule and ReadShapeBaseMdm set this, to the
        /// exception's full type name, a colon and its message. Nothing in this class resets it, so
        /// a value can remain from an earlier failed read.
        /// </summary>
        public string ErrStr { get; set; }

        #region XML节点共用的节点属性

        //抬头
        const string strDeclarationVersion = "1.0";
        /// <summary>
        /// Both writers build their XDeclaration from these three values, and Save emits it at the
        /// top of the file.
        /// </summary>
        const string strEncoding = "utf-8";
        const string strDeclarationStandalone = "yes";

        // 扩展标识
        public const string strExtNsp = ".nsp";
        public const string strExtXml = ".xml";

        //根节点
        const string strRoot = "root";
        /// <summary>
        /// Root attributes shared by both file kinds. Only unit is read with a non-nullable cast,
        /// so a root without it throws, and the whole read returns null with ErrStr set.
        /// </summary>
        const string strVersion1 = "V1";
        const string strVersion2 = "V2";
        const string strUnit = "unit";
        const string strShowModel = "ShowModel";
        const string strShowItemGuid = "ShowItemGuid";
        const string strViewX = "ViewX";
        const string strViewY = "ViewY";
        const string strViewScale = "ViewScale";

        //位置
        const string strPostion = "pos";
        /// <summary>
        /// The same x and y names serve pos elements, polyline endNode elements and plate board
        /// points.
        /// </summary>
        const string strX = "x";
        const string strY = "y";

        //圆弧
        const string strBulge = "bul";

        //Guid
        const string strGuid = "Guid";
        /// <summary>
        /// Identity attributes of cut pieces, plates and plate location entries; Guid00 appears
        /// only on the plate info element.
        /// </summary>
        const string strGuid1 = "Guid1";
        const string strGuid00 = "Guid00";
        #endregion 

        #region XML 共用节点
        /// <summary>
        /// The element that CreateBaseProperty has to produce. Every reader looks it up by this
        /// name, and CreatePlyNode adds its offset and lead settings onto it as extra attributes.
        /// </summary>
        internal const string strCommonProperty = "CommonProperty";
        internal const string strSele = "selected";
        internal const string strTLayerB = "tlayerb";
        internal const string strTLayer = "tlayer";
        internal const string strNote = "note";
        internal const string strLayer = "layer";
        internal const string strPartClr = "PartClr";
        #endregion

        //点对象
        internal const string strPointProNode = "PointProNode";

        #region  圆对象
        const string strCircleNode = "CircleNode";
        /// <summary>
        /// Circle and ellipse both keep their geometry in a child named infos; only the parent
        /// element name tells the two apart.
        /// </summary>
        const string strCircleInfos = "infos";
        const string strCircleXPos = "x";
        const string strCircleYPos = "y";
        const string strCircleRadius = "r";
        #endregion

        #region 椭圆对象
        private const string strEllipseNode = "EllipseNode";
        private const string strEllipseInfos = "infos";
        private const string strEllipseXPos = "x";
        private const string strEllipseYPos = "y";
        private const string strEllipseLongR = "longR";
        private const string strEllipseShortR = "shortR";
        private const string strEllipseRotation = "angle";
        #endregion

        #region Ply 对象
        /// <summary>
        /// Ply 对象
        /// </summary>
        const string strPolylineNode = "PolylineNode";
        /// <summary>
        /// pListAndBulges holds one endNode per vertex, each carrying x, y and a bul value.
        /// </summary>
        const string strPolylinePListAndBulges = "pListAndBulges";
        const string strPolylineEndNodeName = "endNode";
        const string strPolylineOriginShape = "originShape";
        const string strPolylineOffsetDis = "offsetDis";
        const string strPolylineOffsetType = "offsetType";
        const string strPolylineOffsetAngleType = "offsetAngleType";
        const string strPolylineWeilianLength = "weiLianLength";
        const string strPolylineOverburnLength = "overburnLength";
        const string strPolylineMaxProtectAngle = "maxProtectAngle";
        const string strPolylineOutsideType = "outsideType";
        const string strPolylineOutsideLength = "outsideLength";
        const string strPolylineIsWeiLianPL = "isWeiLianPL";
        const string strPolylineIsWeiLianCCW = "isWeiLianCCW";
        const string strPolylineIsWeilianAddLead = "IsWeilianAddLead";
        const string strPolylineProtectedPoints = "protectedPoints";
        const string strPolylineOutsidePoints = "outsidePoints";
        const string strPolylineWeiLianPoints = "weiLianPoints";
        /// <summary>
        /// Element for the simplified polyline kept in a PlyMdm's OffsetMe, holding only endNode
        /// coordinates and bulges.
        /// </summary>
        const string strPolylineSimple = "offsetme";

        // 扩展属性
        const string strPolylineAutoLeadIn = "autoleadin";
        const string strPolylineLeadInInfo = "leadIn";
        const string strPolylineLeadOutInfo = "leadOut";
        const string strPolylineLeadType = "Type";
        const string strPolylineLeadAngle = "Angle";
        const string strPolylineLeadLength = "Length";
        const string strPolylineLeadR = "R";
        const string strPolylineIsEdgeStart = "IsEdgeStart";
    #endregion

        #region  PartMdm 对象

        const string strPartNode = "PartNode";
        /// <summary>
        /// Child element that holds nested shapes in part, group, common-line, cut-piece, plate and
        /// flight-cut nodes.
        /// </summary>
        const string strPartShapes = "shapes";
        internal const string strPartName = "partName";
        internal const string strPartNsetInfo = "partNsetInfo";
        internal const string strPartGuid = "partGuid";
        const string strPartIfMirrow = "partIfMirrow";
        const string strPartThickness = "partThickness";
        const string strPartMaterial = "material";
        const string strPartWidth = "partWidth";
        const string strPartHeight = "partHeight";
        const string strPartDnNum = "partDnNum";
        const string strPartNestGrade = "nestGrade";
        const string strPartNestCommEdgeType = "nestCommEdgeType";
        const string strPartNestPartFitType = "nestPartFitType";
        const string strPartNestType = "nestType";
        const string strPartNestRotateStep = "nestRotateStep";
        const string strPartTotalNum = "totalnum";
        const string strPartID = "id";
        
        /// <summary>
        /// parttype and PartClr are stored on a cut piece's shapes element, not on its CutPieceInfo
        /// element.
        /// </summary>
        internal const string strPartType = "parttype";
        internal const string strPartEdgeGuids = "partEdgeGuids";
        #endregion

        #region GroupMdm
        const string strGroupNode = "GroupNode";
        #endregion

        #region 公共线

        const string strComLNode = "ComLNode";
        #endregion

        #region 分割图元对象
        const string strCutPieceNode = "CutPieceNode";
        const string strCutPieceInfo = "CutPieceInfo";
        #endregion

        #region 飞割图元

        const string strFlightCutNode = "FlightCutNode";
        const string strFlightCutPLs = "FlightCutPLs";
        #endregion

        #region  分割图纸对象
        const string strPlateNode = "PlateNode";

        /// <summary>
        /// Some plate attribute names differ from the property they carry: PlateNum stores
        /// PlateProcessedNum and Height stores PlateLength. Writer and reader must keep the same
        /// pairing.
        /// </summary>
        const string strPlateNodeInfo = "PlateNodeInfo";
        const string strPlateName = "PlateName";
        const string strPlateSurplusNum = "PlateNum";
        const string strPlateAlreadyCutNum = "AlreadyCutNum";
        const string strPlateTotalNum = "TotalNum";
        const string strPlateHeight = "Height";
        const string strPlateWidth = "Width";
        const string strPlateUtilizationRate = "UtilizationRate";
        const string strPlateID = "id";
        const string strPlatePartInsertX = "PartInsertX";
        const string strPlatePartInsertY = "PartInsertY";
        const string strPlatePartInsertAngles = "PartInsertAngles";
        const string strPlateIfMirror = "IfMirror";
        const string strPlateIsRectangle = "IsRectangle";
        const string strPlateIsNested = "IsNested";

        /// <summary>
        /// Board points nest two deep: PlateBoardPnts holds one PlateBoardPnt1s per inner point
        /// list, and each of those holds PlateBoardPnt elements with x, y and bul.
        /// </summary>
        const string strPlateBoardPnt = "PlateBoardPnt";
        const string strPlateBoardPnt1s = "PlateBoardPnt1s";
        const string strPlateBoardPnts = "PlateBoardPnts";

        const string strPlateProfilesInfo = "PlateProfilesInfo";
        const string strPlateLocationInfos = "PlateLocationInfo";

        const string strPlatePlateGrade = "PlateGrade";
        #endregion

        #region    TaskSchedule
        /// <summary>
        /// The Guid constant here is not used by the task methods; they write and read the identity
        /// under strGuid, which has the same text.
        /// </summary>
        const string strTaskSchedule = "TaskSchedule";
        const string strTaskScheduleItems = "ItemList";
        const string strTaskScheduleItem = "TaskItem";
        const string strTaskScheduleGuid = "Guid";
        const string strTaskScheduleFileName = "FileName";
        const string strTaskSchedulePartName = "PartName";
        const string strTaskScheduleMaterial = "Material";
        const string strTaskScheduleThickness = "Thickness";
        const string strTaskScheduleWidth = "Width";
        const string strTaskScheduleHeight = "Height";
        const string strTaskSchedulePlanCount = "PlanCount";
        const string strTaskScheduleWorkCount = "WorkCount";
        #endregion

        #region 任务
        /// <summary>
        /// Null strings are written as empty text because an XAttribute cannot take a null value.
        /// Numbers pass through LINQ to XML's invariant XML formatting, so the file does not depend
        /// on the current culture.
        /// </summary>
        public XElement CreateTaskNode(IOTaskItem a)
        {
            return new XElement(strTaskScheduleItem,
                new XAttribute(strGuid, a.Guid),
                new XAttribute(strTaskScheduleFileName, a.FileName ?? ""),
                new XAttribute(strTaskSchedulePartName, a.PartName ?? ""),
                new XAttribute(strTaskScheduleMaterial, a.Material ?? ""),
                new XAttribute(strTaskScheduleThickness, a.Thickness),
                new XAttribute(strTaskScheduleWidth, a.Width),
                new XAttribute(strTaskScheduleHeight, a.Height),
                new XAttribute(strTaskSchedulePlanCount, a.PlanCount),
                new XAttribute(strTaskScheduleWorkCount, a.WorkCount)
                );
        }

        /// <summary>
        /// Every attribute is optional. An absent Guid gives Guid.Empty, absent strings give empty
        /// strings and absent numbers give zero. A present but malformed value, such as
        /// Width="abc", throws FormatException from the nullable cast.
        /// </summary>
        public IOTaskItem ReadTaskNode(XElement node)
        {
            return new IOTaskItem()
            {
                Guid = (Guid?)node.Attribute(strGuid) ?? Guid.Empty,
                FileName = node.Attribute(strTaskScheduleFileName)?.Value ?? string.Empty,
                PartName = node.Attribute(strTaskSchedulePartName)?.Value ?? string.Empty,
                Material = node.Attribute(strTaskScheduleMaterial)?.Value ?? string.Empty,
                Thickness = (double?)node.Attribute(strTaskScheduleThickness) ?? 0d,
                Width = (double?)node.Attribute(strTaskScheduleWidth) ?? 0d,
                Height = (double?)node.Attribute(strTaskScheduleHeight) ?? 0d,
                PlanCount = (int?)node.Attribute(strTaskSchedulePlanCount) ?? 0,
                WorkCount = (int?)node.Attribute(strTaskScheduleWorkCount) ?? 0,
            };
        }

        /// <summary>
        /// Returns null without touching ErrStr when the file does not exist. nspExtendInfo is
        /// always a new object, even on that early return.
        /// </summary>
        public IEnumerable<IOTaskItem> ReadTaskSchedule(string Path, out NspExtInfos nspExtendInfo)
        {
            nspExtendInfo = new NspExtInfos();
            if (!File.Exists(Path)) return null;

            try
            {
                XDocument document = null;
                // XDocument.Load reads the whole file into memory, so the reader can be disposed
                // before the items are converted.
                using (XmlReader XR = XmlReader.Create(Path))
                {
                    document = XDocument.Load(XR);
                    nspExtendInfo.Version1 = document.Root.Attribute(strVersion1)?.Value;
                    nspExtendInfo.Version2 = document.Root.Attribute(strVersion2)?.Value;
                    nspExtendInfo.nUnit = (int)document.Root.Attribute(strUnit);
                    // The optional root attributes fall back to zero or Guid.Empty.
                    nspExtendInfo.nShowModel = (int?)document.Root.Attribute(strShowModel) ?? 0;
                    nspExtendInfo.ShowItem = (Guid?)document.Root.Attribute(strShowItemGuid) ?? Guid.Empty;
                    nspExtendInfo.viewX = (double?)document.Root.Attribute(strViewX) ?? 0d;
                    nspExtendInfo.viewY = (double?)document.Root.Attribute(strViewY) ?? 0d;
                    nspExtendInfo.viewScale = (double?)document.Root.Attribute(strViewScale) ?? 0d;
                }

                // document.Element(TaskSchedule) finds the root only when it carries that name.
                // Any other root, or a missing ItemList, raises NullReferenceException, which the
                // catch turns into a null result. ToList runs every ReadTaskNode inside the try,
                // so parse errors are caught here and not later by the caller.
                return document?.Element(strTaskSchedule).Element(strTaskScheduleItems).Elements(strTaskScheduleItem)
                    .Select(a => ReadTaskNode(a)).OfType<IOTaskItem>().ToList();
            }
            catch (Exception ex) 
            {
                // Example of the stored text: the full exception type name, a colon, two spaces,
                // then the message.
                ErrStr = ex.GetType().FullName + ":  " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The whole document is built in memory before the file is opened, so an exception while
        /// building, such as a null item in mdm, leaves any existing file as it was. Once the
        /// FileStream opens, FileMode.Create empties the existing file. There is no catch: failures
        /// throw, and true is the only value returned.
        /// </summary>
        public Boolean WriteTaskSchedule(IEnumerable<IOTaskItem> mdm, string Path, NspExtInfos nspExtendInfo)
        {
            XDocument TSDocument = new XDocument(new XDeclaration(strDeclarationVersion, strEncoding, strDeclarationStandalone));

            // The schedule root is named TaskSchedule, not root, but it carries the same view
            // attributes as the shape document.
            var root = new XElement(
               strTaskSchedule,
               new XAttribute(strVersion1, nspExtendInfo.Version1 ?? ""),
               new XAttribute(strVersion2, nspExtendInfo.Version2 ?? ""),
               new XAttribute(strUnit, nspExtendInfo.nUnit),
               new XAttribute(strShowModel, nspExtendInfo.nShowModel),
               new XAttribute(strShowItemGuid, nspExtendInfo.ShowItem),
               new XAttribute(strViewX, nspExtendInfo.viewX),
               new XAttribute(strViewY, nspExtendInfo.viewY),
               new XAttribute(strViewScale, nspExtendInfo.viewScale)
               );

            TSDocument.Add(root);

            root.Add(
                new XElement(
                strTaskScheduleItems,
                mdm.Select(x => CreateTaskNode(x)).ToList()));

            using (FileStream stream = new FileStream(Path, FileMode.Create))
            {
                TSDocument.Save(stream);
                // Flush(true) also asks the operating system to write its buffers to disk before
                // the stream is closed.
                stream.Flush(true);
            }
            return true;
        }
        #endregion 任务

        #region ShapeMdm

        /// <summary>
        /// 20190506 加入扩展信息
        /// </summary>
        /// <param name="Path"></param>   
        public IEnumerable<IOShapeBase> ReadShapeBaseMdm(string Path, out NspExtInfos nspExtendInfo)
        {
            nspExtendInfo = new NspExtInfos();
            // Same pattern as ReadTaskSchedule: a missing file gives null without ErrStr, and root
            // attributes are read inside the try, so a missing unit attribute fails the whole
            // read.
            if (!File.Exists(Path))
            {
                return null;
            }
            try
            {
                XDocument xDocument = null;
                using (XmlReader XR = XmlReader.Create(Path))
                {
                    xDocument = XDocument.Load(XR);
                    nspExtendInfo.Version1 = xDocument.Root.Attribute(strVersion1)?.Value;
                    nspExtendInfo.Version2 = xDocument.Root.Attribute(strVersion2)?.Value;
                    nspExtendInfo.nUnit = (int)xDocument.Root.Attribute(strUnit);
                    nspExtendInfo.nShowModel = (int?)xDocument.Root.Attribute(strShowModel) ?? 0;
                    nspExtendInfo.ShowItem = (Guid?)xDocument.Root.Attribute(strShowItemGuid) ?? Guid.Empty;
                    nspExtendInfo.viewX = (double?)xDocument.Root.Attribute(strViewX) ?? 0d;
                    nspExtendInfo.viewY = (double?)xDocument.Root.Attribute(strViewY) ?? 0d;
                    nspExtendInfo.viewScale = (double?)xDocument.Root.Attribute(strViewScale) ?? 0d;
                }
                // Every top-level element goes through ReadNode. Unknown names, and cut pieces
                // without CutPieceInfo, come back null and OfType drops them, so those elements
                // are skipped and the rest are still read.
                return xDocument?.Root.Elements().Select(a =>  ReadNode(a)).OfType<IOShapeBase>().ToList();
            }
            catch (Exception ex)
            {
                ErrStr = ex.GetType().FullName + ":  " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Only GroupMdm, CutPieceMdm and PlateMdm items are written at top level, tested in that
        /// order. Any other item is left out without error. Shapes of other kinds reach the file
        /// only as children of these containers.
        /// </summary>
        public Boolean WriteShapeBaseMdm(IEnumerable<IOShapeBase> mdm, string Path, NspExtInfos nspExtendInfo)
        {
            XDocument Document = new XDocument(new XDeclaration(strDeclarationVersion, strEncoding, strDeclarationStandalone));
            var root = new XElement(
               strRoot,
               new XAttribute(strVersion1, nspExtendInfo.Version1 ?? ""),
               new XAttribute(strVersion2, nspExtendInfo.Version2 ?? ""),
               new XAttribute(strUnit, nspExtendInfo.nUnit),
               new XAttribute(strShowModel, nspExtendInfo.nShowModel),
               new XAttribute(strShowItemGuid, nspExtendInfo.ShowItem),
               new XAttribute(strViewX, nspExtendInfo.viewX),
               new XAttribute(strViewY, nspExtendInfo.viewY),
               new XAttribute(strViewScale, nspExtendInfo.viewScale)
               );
            Document.Add(root);

            foreach (var nPage in mdm)
            {
                // The first matching test wins, so an item that is both a GroupMdm and one of the
                // later types is written as a group.
                if (nPage is GroupMdm groupMdm)
                {
                    root.Add(CreateGroupNode(groupMdm));
                }
                else if (nPage is CutPieceMdm cutPieceMdm)
                {
                    root.Add(CreateCutPieceNode(cutPieceMdm));
                }
                else if (nPage is PlateMdm plateMdm)
                {
                    root.Add(CreatePlateNode(plateMdm));
                }
            }

            // FileMode.Create overwrites an existing file. As in WriteTaskSchedule, errors while
            // saving are not caught.
            using (FileStream stream = new FileStream(Path, FileMode.Create))
            {
                Document.Save(stream);
                stream.Flush(true);
            }
            return true;

        }

        #endregion ShapeMdm

        #region PlySpNode     新的只保存坐标和Bulg

        /// <summary>
        /// A null input still produces an empty offsetme element. ElementAtOrDefault writes 0 for
        /// any vertex past the end of Buls. Example: points A, B, C with Buls [0.5, 0] give
        /// endNodes with bul 0.5, 0 and 0, and ReadPlySpNode then drops the last of these.
        /// </summary>
        public XElement CreatePlySpNode(PlySimpleMdm plySimpleMdm)
        {
            XElement plyspNode = new XElement(strPolylineSimple);

            if (plySimpleMdm != null)
            {
                for (int i = 0; i < plySimpleMdm.PList.Count; i++)
                {
                    plyspNode.Add(new XElement(strPolylineEndNodeName,
                        new XAttribute(strX, plySimpleMdm.PList[i].x),
                        new XAttribute(strY, plySimpleMdm.PList[i].y),
                        new XAttribute(strBulge, plySimpleMdm.Buls.ElementAtOrDefault(i))));
                }
            }
            return plyspNode;
        }

        /// <summary>
        /// Returns null when the element is absent, and also when it has fewer than two endNodes.
        /// With one endNode, one bulge is read and then removed, leaving none.
        /// </summary>
        public PlySimpleMdm ReadPlySpNode(XElement plySpNode)
        {
            if (plySpNode == null) return null;

            PlySimpleMdm ret = new PlySimpleMdm();
            plySpNode.Elements(strPolylineEndNodeName).ToList().ForEach(b =>
            {
                ret.PList.Add(new PointMdm((double?)b.Attribute(strX) ?? 0d, (double?)b.Attribute(strY) ?? 0d));
                ret.Buls.Add((float?)b.Attribute(strBulge) ?? 0f);
            });

            // The last endNode's bulge is dropped, so N vertices give N-1 bulges. Example: three
            // endNodes give three points and two bulges.
            if (ret.Buls.Count > 0)
                ret.Buls.RemoveAt(ret.Buls.Count - 1);

            // A result with zero bulges is treated as no simplified polyline at all.
            if (ret.Buls.Count > 0) return ret;
            return null;
        }

        #endregion

        #region TxtMdmNode

        /// <summary>
        /// The point's shared properties come first, then a pos child with x and y. ReadPntProNode
        /// finds both by name, so the order of the children does not matter.
        /// </summary>
        public XElement CreatePntProNode(PointProMdm ppr)
        {
            return new XElement(strPointProNode,
                ppr.ShapeMdmProperty.CreateBaseProperty(),    
                new XElement(strPostion, new XAttribute(strX, ppr.Point.x), new XAttribute(strY, ppr.Point.y)));
        }

        public PointProMdm ReadPntProNode(XElement node)
        {
            PointProMdm ppr = new PointProMdm
            {
                ShapeMdmProperty = new BaseShapeProperty().ReadBaseProperty(node.Element(strCommonProperty)),
            };

            PointMdm point = new PointMdm();

            // A missing position gives the origin.
            point.x = (double?)node.Element(strPostion)?.Attribute(strX) ?? 0d;
            point.y = (double?)node.Element(strPostion)?.Attribute(strY) ?? 0d;
            ppr.Point = point;

            return ppr;
        }

        #endregion

        #region CirMdmNode

        /// <summary>
        /// Center and radius are written as attributes of one infos child under CircleNode.
        /// </summary>
        public XElement CreateCirNode(CirMdm circle)
        {
            return new XElement(strCircleNode,
                circle.ShapeMdmProperty.CreateBaseProperty(),
                new XElement(strCircleInfos,
                            new XAttribute(strCircleXPos, circle.CenterP.x),
                            new XAttribute(strCircleYPos, circle.CenterP.y),
                            new XAttribute(strCircleRadius, circle.r)));
        }

        /// <summary>
        /// Center coordinates default to 0 and a missing radius attribute defaults to 0.1. A bare
        /// infos element therefore reads as a circle of radius 0.1 at the origin. The infos child
        /// itself is required, because the radius is read from it directly.
        /// </summary>
        public CirMdm ReadCirNode(XElement node)
        {
            CirMdm circle = new CirMdm
            {
                ShapeMdmProperty = new BaseShapeProperty().ReadBaseProperty(node.Element(strCommonProperty))
            };
            circle.CenterP = new PointMdm((double?)node.Element(strCircleInfos)?.Attribute(strCircleXPos) ?? 0d
                , (double?)node.Element(strCircleInfos)?.Attribute(strCircleYPos) ?? 0d);
            circle.r = (double?)node.Element(strCircleInfos).Attribute(strCircleRadius) ?? 0.1d;
            return circle;
        }

        #endregion

        #region EllipseMdm Node

        /// <summary>
        /// 属性，点（圆心），
        /// </summary>
        /// <param name="elli"></param>
        /// <returns></returns>
        public XElement CreateElliNode(EllipseMdm elli)
        {
            // MajorAxis and MinorAxis are stored as longR and shortR, and Rotation as angle, next
            // to the center on the infos child.
            XElement baseNode = new XElement(strEllipseNode);
            baseNode.Add(elli.ShapeMdmProperty.CreateBaseProperty());
            baseNode.Add(new XElement(strEllipseInfos,
                            new XAttribute(strEllipseXPos, elli.CenterP.x),
                            new XAttribute(strEllipseYPos, elli.CenterP.y),
                            new XAttribute(strEllipseLongR, elli.MajorAxis),
                            new XAttribute(strEllipseShortR, elli.MinorAxis),
                            new XAttribute(strEllipseRotation, elli.Rotation)));
            return baseNode;
        }

        /// <summary>
        /// Every ellipse value is optional: the center and rotation default to 0, and both axes
        /// default to 0.1.
        /// </summary>
        public EllipseMdm ReadElliNode(XElement node)
        {
            EllipseMdm ellipseMdm = new EllipseMdm
            {
                ShapeMdmProperty = new BaseShapeProperty().ReadBaseProperty(node.Element(strCommonProperty))
            };
            ellipseMdm.CenterP = new PointMdm((double?)node.Element(strEllipseInfos)?.Attribute(strEllipseXPos) ?? 0d,
                (double?)node.Element(strEllipseInfos)?.Attribute(strEllipseYPos) ?? 0d);
            // With no infos child at all, the ?. lookups still succeed and give an ellipse with
            // both axes 0.1 at the origin.
            ellipseMdm.MajorAxis = (double?)node.Element(strEllipseInfos)?.Attribute(strEllipseLongR) ?? 0.1d;
            ellipseMdm.MinorAxis = (double?)node.Element(strEllipseInfos)?.Attribute(strEllipseShortR) ?? 0.1d;
            ellipseMdm.Rotation = (double?)node.Element(strEllipseInfos)?.Attribute(strEllipseRotation) ?? 0d;
            return ellipseMdm;
        }

        #endregion

        /// <summary>
        /// 保存/读取 Ply 图形信息
        /// </summary>
        #region PlyMdmNode

        public XElement CreatePlyNode(PlyMdm ply)
        {
            // Builds the polyline in a fixed layout: CommonProperty with extra offset and lead
            // attributes, leadIn, leadOut, the three point lists, pListAndBulges, originShape and
            // offsetme. ReadPlyNode needs most of these children present, so removing one here
            // breaks reading.
            XElement polyNode = new XElement(strPolylineNode);

            polyNode.Add(ply.ShapeMdmProperty.CreateBaseProperty());

            #region CommonProperty
            // Element(CommonProperty) has to find the element CreateBaseProperty just added;
            // otherwise this line throws NullReferenceException.
            polyNode.Element(strCommonProperty).Add(
                new XAttribute(strPolylineOffsetDis, ply.offsetDis),
                new XAttribute(strPolylineOffsetType, ply.offsetType),
                new XAttribute(strPolylineOffsetAngleType, ply.offsetAngleType),
                new XAttribute(strPolylineWeilianLength, ply.weilianlength),
                new XAttribute(strPolylineOverburnLength, ply.overburnLength),
                new XAttribute(strPolylineMaxProtectAngle, ply.maxProtectedAng),
                new XAttribute(strPolylineOutsideType, ply.outsideType),
                new XAttribute(strPolylineOutsideLength, ply.outsideLength),
                new XAttribute(strPolylineIsWeiLianPL, ply.isWeilianPl),
                new XAttribute(strPolylineIsWeiLianCCW, ply.isWeilianCCW),
                new XAttribute(strPolylineIsWeilianAddLead, ply.IsWeilianAddLead),
                new XAttribute(strPolylineAutoLeadIn, ply.AutoLeadIn),
                new XAttribute(strPolylineIsEdgeStart, ply.IsEdgeStart)
                );
            #endregion

            #region 其他的
            // leadIn and leadOut use the same four attribute names, Type, Angle, Length and R, and
            // differ only in the element name.
            polyNode.Add(new XElement(strPolylineLeadInInfo,
                    new XAttribute(strPolylineLeadType, ply.leadInType),
                    new XAttribute(strPolylineLeadAngle, ply.leadInAngle),
                    new XAttribute(strPolylineLeadLength, ply.leadInLength),
                    new XAttribute(strPolylineLeadR, ply.leadInR)));
            polyNode.Add(new XElement(strPolylineLeadOutInfo,
                new XAttribute(strPolylineLeadType, ply.leadOutType),
                new XAttribute(strPolylineLeadAngle, ply.leadOutAngle),
                new XAttribute(strPolylineLeadLength, ply.leadOutLength),
                new XAttribute(strPolylineLeadR, ply.leadOutR)));

            polyNode.Add(new XElement(strPolylineWeiLianPoints,
             ply.weilianPoints.Select(a => new XElement(strPostion, new XAttribute(strX, a.x), new XAttribute(strY, a.y)))));
            polyNode.Add(new XElement(strPolylineProtectedPoints,
                ply.protectedPoints.Select(a => new XElement(strPostion, new XAttribute(strX, a.x), new XAttribute(strY, a.y)))));
            polyNode.Add(new XElement(strPolylineOutsidePoints,
                ply.outsidePoints.Select(a => new XElement(strPostion, new XAttribute(strX, a.x), new XAttribute(strY, a.y)))));

            #endregion

            // One endNode per vertex. The bulge falls back to 0 once i runs past the end of Buls,
            // which is always the case for the last vertex of a list read by ReadPlyNode.
            var pListAndBulges = new XElement(strPolylinePListAndBulges);
            polyNode.Add(pListAndBulges);
            for (int i = 0; i < ply.PList.Count; i++)
                pListAndBulges.Add(new XElement(strPolylineEndNodeName,
                    new XAttribute(strX, ply.PList[i].x),
                    new XAttribute(strY, ply.PList[i].y),
                    new XAttribute(strBulge, ply.Buls.ElementAtOrDefault(i))));


            // At most one origin shape is kept. Any type other than a circle or ellipse leaves
            // originShape empty, and ReadPlyNode reads an empty originShape back as null.
            var originShapes = new XElement(strPolylineOriginShape);
            polyNode.Add(originShapes);
            if (ply.OriginShape is CirMdm circle) originShapes.Add(CreateCirNode(circle));
            else if (ply.OriginShape is EllipseMdm ellipse) originShapes.Add(CreateElliNode(ellipse));

            // offsetme is always written, and is empty when OffsetMe is null.
            polyNode.Add(CreatePlySpNode(ply.OffsetMe));

            return polyNode;
        }


        /// <summary>
        /// CommonProperty, the three point lists, pListAndBulges and originShape are used without
        /// null checks, so a node without any of them throws. leadIn, leadOut and offsetme are
        /// optional.
        /// </summary>
        public PlyMdm ReadPlyNode(XElement node)
        {
            // Missing attributes default mostly to zero or false. AutoLeadIn defaults to true and
            // maxProtectedAng to 1.27, the float literal widened to double.
            XElement baseElement = node.Element(strCommonProperty);

            // 其他属性
            PlyMdm plyMdm = new PlyMdm
            {
                ShapeMdmProperty = new BaseShapeProperty().ReadBaseProperty(baseElement),
                offsetDis = (float?)baseElement.Attribute(strPolylineOffsetDis) ?? 0f,
                offsetType = (int?)baseElement.Attribute(strPolylineOffsetType) ?? 0,
                offsetAngleType = (int?)baseElement.Attribute(strPolylineOffsetAngleType) ?? 0,
                weilianlength = (double?)baseElement.Attribute(strPolylineWeilianLength) ?? 0.0d,
                overburnLength = (double?)baseElement.Attribute(strPolylineOverburnLength) ?? 0.0d,
                maxProtectedAng = (double?)baseElement.Attribute(strPolylineMaxProtectAngle) ?? 1.27f,
                outsideType = (int?)baseElement.Attribute(strPolylineOutsideType) ?? 0,
                outsideLength = (double?)baseElement.Attribute(strPolylineOutsideLength) ?? 0.0d,
                isWeilianPl = (bool?)baseElement.Attribute(strPolylineIsWeiLianPL) ?? false,
                isWeilianCCW = (bool?)baseElement.Attribute(strPolylineIsWeiLianCCW) ?? false,
                IsWeilianAddLead = (bool?)baseElement.Attribute(strPolylineIsWeilianAddLead) ?? false,
                AutoLeadIn = (bool?)baseElement.Attribute(strPolylineAutoLeadIn) ?? true,
                IsEdgeStart = (bool?)baseElement.Attribute(strPolylineIsEdgeStart) ?? false,
            };


            // If the leadIn or leadOut element is missing, all four of its values fall back to 0.
            plyMdm.leadInType = (int?)node.Element(strPolylineLeadInInfo)?.Attribute(strPolylineLeadType) ?? 0;
            plyMdm.leadInAngle = (double?)node.Element(strPolylineLeadInInfo)?.Attribute(strPolylineLeadAngle) ?? 0d;
            plyMdm.leadInLength = (double?)node.Element(strPolylineLeadInInfo)?.Attribute(strPolylineLeadLength) ?? 0d;
            plyMdm.leadInR = (double?)node.Element(strPolylineLeadInInfo)?.Attribute(strPolylineLeadR) ?? 0d;

            plyMdm.leadOutType = (int?)node.Element(strPolylineLeadOutInfo)?.Attribute(strPolylineLeadType) ?? 0;
            plyMdm.leadOutAngle = (double?)node.Element(strPolylineLeadOutInfo)?.Attribute(strPolylineLeadAngle) ?? 0d;
            plyMdm.leadOutLength = (double?)node.Element(strPolylineLeadOutInfo)?.Attribute(strPolylineLeadLength) ?? 0d;
            plyMdm.leadOutR = (double?)node.Element(strPolylineLeadOutInfo)?.Attribute(strPolylineLeadR) ?? 0d;

            // Each pos child becomes a PointMdm, and an empty list element gives an empty list.
            plyMdm.weilianPoints = node.Element(strPolylineWeiLianPoints).Elements(strPostion)
                .Select(b => new PointMdm((double?)b.Attribute(strX) ?? 0d, (double?)b.Attribute(strY) ?? 0d))
                .ToList();

            plyMdm.protectedPoints = node.Element(strPolylineProtectedPoints).Elements(strPostion)
                .Select(b => new PointMdm((double?)b.Attribute(strX) ?? 0d, (double?)b.Attribute(strY) ?? 0d))
                .ToList();

            plyMdm.outsidePoints = node.Element(strPolylineOutsidePoints).Elements(strPostion)
                .Select(b => new PointMdm((double?)b.Attribute(strX) ?? 0d, (double?)b.Attribute(strY) ?? 0d))
                .ToList();

            // PList and Buls walk the same endNode list. Four vertices give four points and four
            // bulges; dropping the last bulge leaves three, the same count ReadPlySpNode produces.
            plyMdm.PList = node.Element(strPolylinePListAndBulges).Elements(strPolylineEndNodeName).Select(b => new PointMdm((double?)b.Attribute(strX) ?? 0d, (double?)b.Attribute(strY) ?? 0d)).ToList();
            plyMdm.Buls = node.Element(strPolylinePListAndBulges).Elements(strPolylineEndNodeName).Select(b => (float?)b.Attribute(strBulge) ?? 0f).ToList();
            if (plyMdm.Buls?.Count > 0)  plyMdm.Buls.RemoveAt(plyMdm.Buls.Count - 1);

            // Only the first child's name is checked. A first child that is neither CircleNode nor
            // EllipseNode leaves OriginShape unassigned by this method.
            if (node.Element(strPolylineOriginShape).HasElements)
            {
                if (node.Element(strPolylineOriginShape).Elements().First().Name.LocalName.Equals(strCircleNode)) plyMdm.OriginShape = ReadCirNode(node.Element(strPolylineOriginShape).Element(strCircleNode));
                else if (node.Element(strPolylineOriginShape).Elements().First().Name.LocalName.Equals(strEllipseNode)) plyMdm.OriginShape = ReadElliNode(node.Element(strPolylineOriginShape).Element(strEllipseNode));
            }
            else plyMdm.OriginShape = null;

            // ReadPlySpNode accepts a missing offsetme element and returns null for it.
            plyMdm.OffsetMe = ReadPlySpNode(node.Element(strPolylineSimple));   
            return plyMdm;
        }

        #endregion

        #region    PartMdmNode

        /// <summary>
        /// Children that CreateNode cannot map come back null, and OfType&lt;XElement&gt; drops
        /// them, so unsupported shapes are left out of the part without error.
        /// </summary>
        public XElement CreatePartNode(PartMdm partMdm)
        {
            return new XElement(strPartNode,
                partMdm.ShapeMdmProperty.CreateBaseProperty(),
                new XElement(strPartShapes,
                    partMdm.Shapes.Select(a => CreateNode(a)).OfType<XElement>().ToList())
                    );
        }
        /// <summary>
        /// The as cast leaves ShapeMdmProperty null if ReadBaseProperty returns anything other than
        /// a BaseShapePropertyEx. The shapes child is required, and unknown children are filtered
        /// out by OfType.
        /// </summary>
        public PartMdm ReadPartNode(XElement node)
        {
            return new PartMdm
            {
                ShapeMdmProperty = new BaseShapePropertyEx().ReadBaseProperty(node.Element(strCommonProperty)) as BaseShapePropertyEx,
                Shapes = node.Element(strPartShapes).Elements().Select(a => ReadNode(a)).OfType<IOShapeBase>().ToList()
            };
        }

        #endregion

        #region GroupMdmNode

        /// <summary>
        /// Same layout as a part node, CommonProperty plus shapes, under the GroupNode name. On
        /// reading, only the element name separates a group from a part or a common line.
        /// </summary>
        public XElement CreateGroupNode(GroupMdm groupMdm)
        {
            return new XElement(strGroupNode,
                groupMdm.ShapeMdmProperty.CreateBaseProperty(),
                new XElement(strPartShapes,
                    groupMdm.Shapes.Select(a => CreateNode(a)).OfType<XElement>().ToList())
                    );
        }
        /// <summary>
        /// Same reading rules as ReadPartNode: the shapes child is required, and ShapeMdmProperty
        /// is null when the property read is not a BaseShapePropertyEx.
        /// </summary>
        public GroupMdm ReadGroupNode(XElement node)
        {
            return new GroupMdm
            {
                ShapeMdmProperty = new BaseShapePropertyEx().ReadBaseProperty(node.Element(strCommonProperty)) as BaseShapePropertyEx,
                Shapes = node.Element(strPartShapes).Elements().Select(a => ReadNode(a)).OfType<IOShapeBase>().ToList()
            };
        }

        /// <summary>
        /// Common-line containers share the part layout under the ComLNode name, with nested shapes
        /// written through CreateNode.
        /// </summary>
        public XElement CreateComLNode(ComLMdm comlMdm)
        {
            return new XElement(strComLNode,
                comlMdm.ShapeMdmProperty.CreateBaseProperty(),
                new XElement(strPartShapes,
                    comlMdm.Shapes.Select(a => CreateNode(a)).OfType<XElement>().ToList())

                    );
        }

        /// <summary>
        /// Mirrors ReadGroupNode apart from the element name and the model type built.
        /// </summary>
        public ComLMdm ReadComLNode(XElement node)
        {
            return new ComLMdm
            {
                ShapeMdmProperty = new BaseShapePropertyEx().ReadBaseProperty(node.Element(strCommonProperty)) as BaseShapePropertyEx,
                Shapes = node.Element(strPartShapes).Elements().Select(a => ReadNode(a)).OfType<IOShapeBase>().ToList()
            };
        }
        #endregion

        #region CutPieceMdmNode

        /// <summary>
        /// Unlike the other containers, a cut piece has no CommonProperty. Its identity and nesting
        /// settings sit on a CutPieceInfo child, with PartSuplusNum stored as partDnNum. Its colour
        /// and part type go on the shapes child.
        /// </summary>
        public XElement CreateCutPieceNode(CutPieceMdm cutPieceMdm)
        {
            var Node = new XElement(strCutPieceNode, new XElement(
                    strCutPieceInfo,
                    new XAttribute(strGuid, cutPieceMdm.Guid),
                    new XAttribute(strGuid1, cutPieceMdm.Guid1),  //20191217
                    new XAttribute(strPartIfMirrow, cutPieceMdm.IfMirrow),
                    new XAttribute(strPartName, cutPieceMdm.PartName ?? string.Empty),   //20200331
                    new XAttribute(strPartDnNum, cutPieceMdm.PartSuplusNum),
                    new XAttribute(strPartTotalNum, cutPieceMdm.TotalNum),
                    new XAttribute(strPartMaterial, cutPieceMdm.Material ?? string.Empty),
                    new XAttribute(strPartNestRotateStep, cutPieceMdm.NestRotateStep),
                    new XAttribute(strPartNestGrade, cutPieceMdm.NestGrade),
                    new XAttribute(strPartNestCommEdgeType, cutPieceMdm.CommEdgeType),
                    new XAttribute(strPartNestPartFitType, cutPieceMdm.PartFitType),
                    new XAttribute(strPartThickness, cutPieceMdm.PartThickness),
                    new XAttribute(strPartWidth, cutPieceMdm.PartWidth),
                    new XAttribute(strPartHeight, cutPieceMdm.PartHeight)
                    ));

            XElement shapesNode = new XElement(strPartShapes);
            Node.Add(shapesNode);
            // CreateNode returns null for types it does not handle, and those shapes are left out.
            foreach (var Shape in cutPieceMdm.Shapes)
            {
                var ele = CreateNode(Shape);
                if (ele != null)
                {
                    shapesNode.Add(ele);
                }
            }

            // These attributes are added after the child shapes. XML keeps attributes apart from
            // child elements, so this order does not affect reading.
            shapesNode.Add(new XAttribute(strPartClr, cutPieceMdm.Clr));
            shapesNode.Add(new XAttribute(strPartType, cutPieceMdm.PartType));

            return Node;
        }


        /// <summary>
        /// Returns null when CutPieceInfo is missing. ReadNode passes that null on, and the OfType
        /// filters in the callers drop the piece.
        /// </summary>
        public CutPieceMdm ReadCutPieceNode(XElement node)
        {
            XElement infoNode = node.Element(strCutPieceInfo);
            if (infoNode == null) return null;
            // A missing Guid gets Guid.NewGuid(), so such a piece has a different identity on each
            // load, while Guid1 falls back to Guid.Empty. NestRotateStep defaults to Math.PI * 90
            // / 180, about 1.5708, and width and height to 1000. NestGrade is parsed as int and
            // then narrowed to short. Without a shapes child, Shapes is null, Clr is -1 and
            // PartType is 0.
            return
            new CutPieceMdm
            {
                PartName = (string)infoNode.Attribute(strPartName) ?? string.Empty,
                IfMirrow = (bool?)infoNode.Attribute(strPartIfMirrow) ?? false,   //20200331修改
                PartSuplusNum = (int?)infoNode.Attribute(strPartDnNum) ?? 0,
                TotalNum = (int?)infoNode.Attribute(strPartTotalNum) ?? 0,
                Material = (string)infoNode.Attribute(strPartMaterial) ?? string.Empty,
                NestRotateStep = (double?)infoNode.Attribute(strPartNestRotateStep) ?? (Math.PI * 90 / 180),
                NestGrade = (short?)(int?)infoNode.Attribute(strPartNestGrade) ?? 2,
                CommEdgeType = (int?)infoNode.Attribute(strPartNestCommEdgeType) ?? 0,
                PartFitType = (int?)infoNode.Attribute(strPartNestPartFitType) ?? 2,
                PartThickness = (double?)infoNode.Attribute(strPartThickness) ?? 10d,
                PartWidth = (double?)infoNode.Attribute(strPartWidth) ?? 1000d,
                PartHeight = (double?)infoNode.Attribute(strPartHeight) ?? 1000d,
                Guid = (Guid?)infoNode.Attribute(strGuid) ?? Guid.NewGuid(),
                Guid1 = (Guid?)infoNode.Attribute(strGuid1) ?? Guid.Empty,
                Shapes = node.Element(strPartShapes)?.Elements().Select(a => ReadNode(a)).OfType<IOShapeBase>().ToList(),
                Clr = (int?)node.Element(strPartShapes)?.Attribute(strPartClr) ?? -1,
                PartType = (int?)node.Element(strPartShapes)?.Attribute(strPartType) ?? 0,
            };

        }
        #endregion

        #region PlateMdmNode

        /// <summary>
        /// PlateName is used without a fallback, and an XAttribute cannot take a null value, so it
        /// must be set before writing. Null Shapes, LocationInfos or BoardPnts are skipped by ?.,
        /// which leaves the shapes, PlateProfilesInfo and PlateBoardPnts elements present but
        /// empty.
        /// </summary>
        public XElement CreatePlateNode(PlateMdm plateMdm)
        {
            XElement plateNode = new XElement(strPlateNode,

                    new XElement(
                    //Plate Info
                    strPlateNodeInfo,
                    new XAttribute(strGuid, plateMdm.Guid),
                    new XAttribute(strGuid00, plateMdm.Guid_00),
                    new XAttribute(strPlateName, plateMdm.PlateName),
                    new XAttribute(strPlateIsRectangle, plateMdm.IsRectangle),
                    new XAttribute(strPlateSurplusNum, plateMdm.PlateProcessedNum),
                    new XAttribute(strPlateTotalNum, plateMdm.PlateTotalNum),
                    new XAttribute(strPlateWidth, plateMdm.PlateWidth),
                    new XAttribute(strPlateHeight, plateMdm.PlateLength),
                    new XAttribute(strPlateUtilizationRate, plateMdm.UtilizationRate),
                    new XAttribute(strPlatePlateGrade, plateMdm.PlateGrade)
                    ));

            // PartInfo
            XElement shapesNode = new XElement(strPartShapes);
            // Shapes that CreateNode cannot map come back null and are not added.
            plateMdm.Shapes?.ForEach(a =>
            {
                var ele = CreateNode(a);
                if (ele != null)
                {
                    shapesNode.Add(ele);
                }
            });

            plateNode.Add(shapesNode);


            //Profiles Info
            var ProfilesInfo = new XElement(strPlateProfilesInfo);
            // ProfilesInfo is attached before it is filled. Because it is the same XElement,
            // entries added afterwards still end up in the document.
            plateNode.Add(ProfilesInfo);
            plateMdm.LocationInfos?.ForEach(a =>
            {
                // Each location entry stores NestElementName under Guid, along with Guid1, the
                // insert X and Y, the rotation angle and the mirror flag.
                ProfilesInfo.Add(
                        new XElement(strPlateLocationInfos,
                    new XAttribute(strGuid, a.NestElementName),
                    new XAttribute(strGuid1, a.Guid1),
                    new XAttribute(strPlatePartInsertX, a.X),
                    new XAttribute(strPlatePartInsertY, a.Y),
                    new XAttribute(strPlatePartInsertAngles, a.RotateAngle),
                    new XAttribute(strPlateIfMirror, a.Mirrow)));
            });

            var BoardPnts = new XElement(strPlateBoardPnts);
            plateNode.Add(BoardPnts);
            // One PlateBoardPnt1s group is written for each inner list, even an empty one, so the
            // number of groups read back matches the number of lists.
            plateMdm.BoardPnts?.ForEach(a =>
            {
                var nPnt1s = new XElement(strPlateBoardPnt1s);
                BoardPnts.Add(nPnt1s);
                a.ForEach(b =>
                {
                    nPnt1s.Add(new XElement(strPlateBoardPnt,
                        new XAttribute(strX, b.X),
                        new XAttribute(strY, b.Y),
                        new XAttribute(strBulge, b.Bul)));
                });
            });

            return plateNode;
        }


        /// <summary>
        /// PlateNodeInfo and the shapes child are required, because both are used directly.
        /// PlateProfilesInfo and PlateBoardPnts are optional: missing locations give an empty list,
        /// and missing board points leave BoardPnts null.
        /// </summary>
        public PlateMdm ReadPlateNode(XElement node)
        {
            // Defaults: Guid.Empty for Guid but a fresh Guid for Guid_00, IsRectangle true,
            // PlateTotalNum 1, a 1500 by 1500 size and grade 2. A location whose Guid1 is missing
            // or equal to Guid.Empty gets a fresh Guid. A missing rotation defaults to Math.PI *
            // 90 / 180.
            PlateMdm plateMdm = new PlateMdm()
            {
                // 板件属性
                Guid = (Guid?)node.Element(strPlateNodeInfo).Attribute(strGuid) ?? Guid.Empty,
                Guid_00 = (Guid?)node.Element(strPlateNodeInfo).Attribute(strGuid00) ?? Guid.NewGuid(),
                PlateName = (string)node.Element(strPlateNodeInfo).Attribute(strPlateName) ?? string.Empty,
                IsRectangle = (bool?)node.Element(strPlateNodeInfo).Attribute(strPlateIsRectangle) ?? true,
                PlateProcessedNum = (uint?)node.Element(strPlateNodeInfo).Attribute(strPlateSurplusNum) ?? 0,
                PlateTotalNum = (uint?)node.Element(strPlateNodeInfo).Attribute(strPlateTotalNum) ?? 1,
                PlateWidth = (double?)node.Element(strPlateNodeInfo).Attribute(strPlateWidth) ?? 1500d,
                PlateLength = (double?)node.Element(strPlateNodeInfo).Attribute(strPlateHeight) ?? 1500d,
                UtilizationRate = (double?)node.Element(strPlateNodeInfo).Attribute(strPlateUtilizationRate) ?? 0,
                PlateGrade = (int?)node.Element(strPlateNodeInfo).Attribute(strPlatePlateGrade) ?? 2,

                Shapes = node.Element(strPartShapes).Elements()
                ?.Select(a => ReadNode(a)).OfType<IOShapeBase>().ToList() ?? new List<IOShapeBase>(),  //图形
                LocationInfos = node.Element(strPlateProfilesInfo)?.Elements(strPlateLocationInfos)
                ?.Select(a => new LocationInfo
                {
                    NestElementName = (Guid?)a.Attribute(strGuid) ?? Guid.Empty,
                    Guid1 = (Guid?)a.Attribute(strGuid1) == null ? Guid.NewGuid() : ((Guid?)a.Attribute(strGuid1) == Guid.Empty ? Guid.NewGuid() : (Guid)a.Attribute(strGuid1)),
                    X = (double?)a.Attribute(strPlatePartInsertX) ?? 0,
                    Y = (double?)a.Attribute(strPlatePartInsertY) ?? 0,
                    RotateAngle = (double?)a.Attribute(strPlatePartInsertAngles) ?? (Math.PI * 90 / 180),
                    Mirrow = (bool?)a.Attribute(strPlateIfMirror) ?? false
                })?.ToList() ?? new List<LocationInfo>(),
                BoardPnts = node.Element(strPlateBoardPnts)
                ?.Elements(strPlateBoardPnt1s)?.Select(a => a?.Elements(strPlateBoardPnt)?
                .Select(b => new BoardPnt { X = (double?)b.Attribute(strX) ?? 0, Y = (double?)b.Attribute(strY) ?? 0, Bul = (float?)b.Attribute(strBulge) ?? 0 })?.ToList())?.ToList(),
            };

            // When the plate holds any shapes but no Guid was read, a new Guid is assigned. A
            // plate with no shapes keeps Guid.Empty.
            if (plateMdm.Shapes.Count > 0 && Guid.Empty.Equals(plateMdm.Guid)) plateMdm.Guid = Guid.NewGuid();
            return plateMdm;
        }

        #endregion

        #region FlightCut
        /// <summary>
        /// Both lists hold PlyMdm only and are written with CreatePlyNode directly, not through
        /// CreateNode. Ordinary shapes go under shapes and flight-cut lines under FlightCutPLs.
        /// </summary>
        public XElement CreateFlightCutNode(FlightCutMdm flightCut)
        {
            var nNode = new XElement(strFlightCutNode, flightCut.ShapeMdmProperty.CreateBaseProperty());
            var shapesPly = new XElement(strPartShapes);
            nNode.Add(shapesPly);
            foreach (var a in flightCut.Shapes)
            {
                // The pattern match adds the element only when CreatePlyNode returns a non-null
                // XElement.
                if (CreatePlyNode(a) is XElement c) shapesPly.Add(c);
            }

            var flyCutPlys = new XElement(strFlightCutPLs);
            nNode.Add(flyCutPlys);
            foreach (var a in flightCut.FlightCutPLs)
            {
                if (CreatePlyNode(a) is XElement c) flyCutPlys.Add(c);
            }

            return nNode;
        }

        /// <summary>
        /// A missing CommonProperty is passed on as null to ReadBaseProperty, and the as cast gives
        /// null for any other property type.
        /// </summary>
        public FlightCutMdm ReadFlightCutNode(XElement node)
        {
            FlightCutMdm m = new FlightCutMdm();
            m.ShapeMdmProperty = new BaseShapePropertyEx().ReadBaseProperty(node.Element(strCommonProperty)) as BaseShapePropertyEx;
            // Every child of either list is read as a polyline whatever its element name. A
            // missing list element gives an empty list instead of null.
            m.Shapes = node.Element(strPartShapes)?.Elements().Select(a => ReadPlyNode(a)).ToList() ?? new List<PlyMdm>();
            m.FlightCutPLs = node.Element(strFlightCutPLs)?.Elements().Select(a => ReadPlyNode(a)).ToList() ?? new List<PlyMdm>();
            return m;
        }

        #endregion


        /// <summary>
        /// Types are tested in a fixed order and the first match wins. If one model type derives
        /// from another, the derived type must be tested first. Any other type returns null, which
        /// each calling container filters out.
        /// </summary>
        public XElement CreateNode(IOShapeBase a)
        {
            if (a is PointProMdm pointProMdm)  return CreatePntProNode(pointProMdm);
            if (a is PlyMdm plyMdm)  return CreatePlyNode(plyMdm);
            else if (a is CirMdm cirMdm) return CreateCirNode(cirMdm);
            else if (a is EllipseMdm elliMdm) return CreateElliNode(elliMdm);
            else if (a is FlightCutMdm flightCutMdm) return CreateFlightCutNode(flightCutMdm);
            else if (a is PartMdm partMdm) return CreatePartNode(partMdm);
            else if (a is GroupMdm groupMdm) return CreateGroupNode(groupMdm);
            else if (a is ComLMdm comLMdm) return CreateComLNode(comLMdm);
            else if (a is CutPieceMdm cutPieceMdm) return CreateCutPieceNode(cutPieceMdm);
            else if (a is PlateMdm plateMdm) return CreatePlateNode(plateMdm);

            return null;
        }

        /// <summary>
        /// Matches on the element's local name only, so any namespace is ignored. An unknown name
        /// returns null, and the callers' OfType filters drop those nulls.
        /// </summary>
        public IOShapeBase ReadNode(XElement node)
        {
            if (node.Name.LocalName.Equals(strPointProNode)) return ReadPntProNode(node);
            else if (node.Name.LocalName.Equals(strPolylineNode)) return ReadPlyNode(node);
            else if (node.Name.LocalName.Equals(strCircleNode)) return ReadCirNode(node);
            else if (node.Name.LocalName.Equals(strEllipseNode)) return ReadElliNode(node);
            else if (node.Name.LocalName.Equals(strFlightCutNode)) return ReadFlightCutNode(node);
            else if (node.Name.LocalName.Equals(strPartNode)) return ReadPartNode(node);
            else if (node.Name.LocalName.Equals(strGroupNode)) return ReadGroupNode(node);
            else if (node.Name.LocalName.Equals(strComLNode)) return ReadComLNode(node);
            else if (node.Name.LocalName.Equals(strCutPieceNode)) return ReadCutPieceNode(node);
            else if (node.Name.LocalName.Equals(strPlateNode)) return ReadPlateNode(node);

            return null;
        }
    }
}
