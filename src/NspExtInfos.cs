using System;

namespace ShapeReadWrite
{
    /// <summary>
    /// View and display settings saved with a document.
    /// </summary>
    public class NspExtInfos
    {
        /// <summary>
        /// XML文档版本号
        /// </summary>
        public string Version1 { get; set; }



        /// <summary>
        /// 想多个XML文件添加的xml文档版本号
        /// </summary>
        public string Version2 { get; set; }



        /// <summary>
        /// 图形显示单位  0-毫米，1-厘米 ，2-米
        /// </summary>
        public int nUnit { get; set; }



        /// <summary>
        /// 板的显示方式， 0板排样时显示整板图纸，1板排样时显示整板排样后的结果
        /// </summary>
        public int nShowModel { get; set; }



        /// <summary>
        /// 当前选择的板
        /// </summary>
        public Guid ShowItem { get; set; }



        /// <summary>
        /// 图纸设计中使用：图纸显示视口的X坐标，排样显示中使用：板中心点X坐标
        /// </summary>
        public double viewX { get; set; }

        /// <summary>
        /// 图纸设计中使用：图纸显示视口的Y坐标，排样显示中使用：板中心点Y坐标
        /// </summary>
        public double viewY { get; set; }

        /// <summary>
        /// 图纸设计中使用：图纸显示比例，排样显示中使用：板显示比例
        /// </summary>
        public double viewScale { get; set; }
    }
}
