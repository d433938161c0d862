/*
 * Polyline model that carries vertex points with a matching list of Buls, plus cutting settings.
 * These settings cover offset, angle compensation, weilian and overburn lengths, protected angle,
 * outside extension, and lead-in and lead-out type, angle, length and radius. The source shape is
 * kept in OriginShape, and a PlySimpleMdm is held in OffsetMe for a dialog.
 */
using System.Collections.Generic;
namespace ShapeReadWrite
{
    public class PlyMdm : IOShapeBase
    {
        public float offsetDis;//偏心距离
        public int offsetType;//偏心类型 0自动偏心；1按direction偏心；2不偏心
        public int offsetAngleType;//角度补偿类型 0自动角度补偿；1按1/sin(angle/2)；2不角度补偿
        public double weilianlength;//围脸
        public double overburnLength;//过切
        public double maxProtectedAng;
        public int outsideType;//转角外伸类型 0无；1圆弧外伸；2尖角外伸
        public double outsideLength;

        public bool isWeilianPl;
        public bool isWeilianCCW;
        public bool IsWeilianAddLead;

        public bool IsEdgeStart;
        /// <summary>
        /// leadIn leadOut
        /// </summary>
        /// 0leadIn无
        /// 1leadIn延长
        /// 2leadIn切入
        /// 3leadIn折线
        /// 4leadIn圆弧
        public int leadInType;
        public double leadInAngle;
        public double leadInLength;
        public double leadInR;
        /// 0leadOut无
        /// 1leadOut延长
        /// 2leadOut切出
        /// 3leadOut折线
        /// 4leadOut圆弧
        public int leadOutType;
        public double leadOutAngle;
        public double leadOutLength;
        public double leadOutR;  

        public BaseShapeProperty ShapeMdmProperty { get; set; }
        public IOShapeBase OriginShape { get; set; }
        /// <summary>
        /// AutoLeadIn defaults to true, while every other bool field here defaults to false.
        /// </summary>
        public bool AutoLeadIn = true;
        #region XML
        /// <summary>
        /// PList and Buls start as empty lists, whereas weilianPoints, protectedPoints and
        /// outsidePoints start null and must be created before use.
        /// </summary>
        public List<PointMdm> PList = new List<PointMdm>();
        public List<float> Buls = new List<float>();

        public List<PointMdm> weilianPoints;
        public List<PointMdm> protectedPoints;
        public List<PointMdm> outsidePoints;
        #endregion

        #region 阿贝对话框使用的XML属性
        public PlySimpleMdm OffsetMe;//对话框暂存对象
        #endregion
    }

    public class PlySimpleMdm
    {
        public List<PointMdm> PList { get; set; }
        public List<float> Buls { get; set; }
        /// <summary>
        /// Both lists are created empty so that callers can add points and Buls without null
        /// checks.
        /// </summary>
        public PlySimpleMdm()
        {
            PList = new List<PointMdm>();
            Buls = new List<float>();
        }
    }
}
