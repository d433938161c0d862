/*
 * Stores the common attributes that shape models share, and converts them to and from one XML
 * element whose element and attribute names come from ReadWrite constants. CreateBaseProperty
 * writes the fields as attributes. ReadBaseProperty fills the fields back from such an element,
 * uses defaults for absent attributes, and returns the same instance. The extended subclass
 * appends colour, name, nesting info, a GUID and a comma-joined edge GUID list after the base
 * attributes, and reads them after calling the base reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;
namespace ShapeReadWrite
{ 
    public class BaseShapeProperty
    {
        public bool sele = false;       //图元是否为选中状态,true 选中,false 未选中

        public char layer = 'O';         //层数，区分图形类型0外形, 1内形, 2排序图形,7引入引出线,8辅助线,9拐角工艺,A搭边,C割缝,I最小内径

        public byte tlayer = 0;        //加工图层

        public string tlayerb = "";    //备用加工图层，用于单元格图元加工图层

        public char note = '1';         //排样图元序号（用于指定源图形序号及组合图形序号）

        /// <summary>
        /// Builds one element named by strCommonProperty that carries the five base fields as
        /// attributes, in the same order that ReadBaseProperty reads them.
        /// </summary>
        internal virtual XElement CreateBaseProperty()
        {
            return new XElement(ReadWrite.strCommonProperty
                , new XAttribute(ReadWrite.strSele, sele)
                , new XAttribute(ReadWrite.strLayer, layer)
                , new XAttribute(ReadWrite.strTLayer, tlayer)
                , new XAttribute(ReadWrite.strTLayerB, tlayerb)
                , new XAttribute(ReadWrite.strNote, note));
        }

        /// <summary>
        /// A null node leaves every field unchanged; in either case the same instance is returned.
        /// </summary>
        internal virtual BaseShapeProperty ReadBaseProperty(XElement BasePropertyNode)
        {
            if (BasePropertyNode!=null)
            {
                sele = (bool?)BasePropertyNode.Attribute(ReadWrite.strSele) ?? false;
                // Takes the first character of the attribute text, so "AB" gives 'A', while an
                // empty value gives '\0' from FirstOrDefault.
                layer = ((string)BasePropertyNode.Attribute(ReadWrite.strLayer)??"O").FirstOrDefault();
                // The value is read as an int and narrowed to byte; in an unchecked context 300
                // becomes 44.
                tlayer = (byte)((int?)BasePropertyNode.Attribute(ReadWrite.strTLayer) ?? 0);
                tlayerb = (string)BasePropertyNode.Attribute(ReadWrite.strTLayerB)??string.Empty;
                // A missing note attribute reads as '0', not as the field's initial '1'.
                note = ((string)BasePropertyNode.Attribute(ReadWrite.strNote)??"0").FirstOrDefault();
            }
            return this;
        }
    }

    public class BaseShapePropertyEx:BaseShapeProperty
    {
        /// <summary>
        /// The literal exceeds int.MaxValue, so unchecked keeps its bits as a negative int.
        /// </summary>
        public int clr = unchecked((int)0xFF008000);   //图元颜色
        public string name = "";        //零件名称 
        public string partNsetInfo = ""; //配置排样后得到的图元索引
        public Guid guid = Guid.Empty;//零件序列化

        /// <summary>零件拆分后原始边的GUID列表</summary>
        public List<Guid> EdgeGuids;

        internal override XElement CreateBaseProperty()
        {
            XElement xe = base.CreateBaseProperty();
            xe.Add(new XAttribute(ReadWrite.strPartClr, clr));
            xe.Add(new XAttribute(ReadWrite.strPartName, name));
            xe.Add(new XAttribute(ReadWrite.strPartNsetInfo, partNsetInfo));
            xe.Add(new XAttribute(ReadWrite.strPartGuid, guid));
            // A null EdgeGuids list is written as an empty attribute; otherwise the GUIDs are
            // joined with commas, which is the form ReadBaseProperty splits.
            xe.Add(new XAttribute(ReadWrite.strPartEdgeGuids, string.Join(",", EdgeGuids ?? new List<Guid>())));
            return xe;
        }

        internal override BaseShapeProperty ReadBaseProperty(XElement BasePropertyNode)
        {
            // Reads the base attributes first. The lines below then read this class's own
            // attributes from the same node; a null node leaves them unchanged too.
            base.ReadBaseProperty(BasePropertyNode);
            if (BasePropertyNode == null) return this;
            clr = (int?)BasePropertyNode.Attribute(ReadWrite.strPartClr) ?? unchecked((int)0xFF008000);
            name = (string)BasePropertyNode.Attribute(ReadWrite.strPartName) ?? "";
            // A missing attribute reads as "-1", whereas a new object starts with an empty string.
            partNsetInfo = (string)BasePropertyNode.Attribute(ReadWrite.strPartNsetInfo) ?? "-1";
            guid = (Guid?)BasePropertyNode.Attribute(ReadWrite.strPartGuid) ?? Guid.Empty;

            string guidLst = (string)BasePropertyNode.Attribute(ReadWrite.strPartEdgeGuids) ?? string.Empty;
            // An absent or blank list leaves EdgeGuids as it was, which may be null.
            if (!string.IsNullOrWhiteSpace(guidLst))
            {
                EdgeGuids = new List<Guid>();
                foreach (var g in guidLst.Split(','))
                {
                    Guid edgeGuid;
                    // Entries that fail to parse are dropped, so "x,<valid guid>" gives a one-item
                    // list.
                    if (Guid.TryParse(g, out edgeGuid))
                        EdgeGuids.Add(edgeGuid);
                }
            }

            return this;
        }
    }
}
