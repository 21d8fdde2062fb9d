using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Ordered list of SAE items, looked up by address pair, activity or PGN, and saved to and
    /// loaded from XML.
    /// </summary>
    public class SAE_Items_Collection
    {
        private const string XML_CONTROL_TYPE = "CONTROL_TYPE";
        private const string XML_DATA_TYPE = "DATA_TYPE";
        private const string XML_ROOT = "SAE_ITEMS";

        internal List<SAE_Item_Base> SAE_ItemList = new List<SAE_Item_Base>();

        public SAE_Items_Collection()
        {
        }

        public int Count
        {
            get { return SAE_ItemList.Count; }
        }

        public SAE_Item_Base this[int index]
        {
            get { return SAE_ItemList[index]; }
        }

        /// <summary>
        /// First item with this source and destination, or null. A null destination matches only
        /// items without one.
        /// </summary>
        public SAE_Item_Base this[byte sa, byte? da]
        {
            get { return SAE_ItemList.FirstOrDefault(x => x.SourceAddress == sa && x.DestinationAddress == da); }
        }

        public SAE_Item_Base this[byte sa, byte? da, bool isActive]
        {
            get { return SAE_ItemList.FirstOrDefault(x => x.SourceAddress == sa && x.DestinationAddress == da && x.IsActive == isActive); }
        }

        public SAE_Item_Base this[byte sa, byte? da, uint pgn]
        {
            get { return SAE_ItemList.FirstOrDefault(x => x.SourceAddress == sa && x.DestinationAddress == da && (x as SAE_Item_Data_Base)?.PGN_Number == pgn); }
        }

        /// <summary>
        /// Appends the item and returns its index.
        /// </summary>
        public int AddItem(SAE_Item_Base item)
        {
            SAE_ItemList.Add(item);
            return SAE_ItemList.Count - 1;
        }

        /// <summary>
        /// One item per address pair: an item with the same source and destination is replaced,
        /// otherwise the new one is appended. Returns its index.
        /// </summary>
        public int AddOrReplaceItem(SAE_Item_Base item)
        {
            int index = SAE_ItemList.FindIndex(x => x.SourceAddress == item.SourceAddress && x.DestinationAddress == item.DestinationAddress);
            if (index < 0)
            {
                return AddItem(item);
            }
            SAE_ItemList[index] = item;
            return index;
        }

        public void DeleteItem(SAE_Item_Base item)
        {
            SAE_ItemList.Remove(item);
        }

        public int IndexOf(SAE_Item_Base item)
        {
            return SAE_ItemList.IndexOf(item);
        }

        public void ClearItems()
        {
            SAE_ItemList.Clear();
        }

        #region XML
        /// <summary>
        /// Writes the control and data type onto node and appends one child per item.
        /// </summary>
        public void SaveToXML(string controlType, string dataType, XmlNode node, bool full)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attrib = doc.CreateAttribute(XML_CONTROL_TYPE);
            attrib.Value = controlType;
            node.Attributes.Append(attrib);
            attrib = doc.CreateAttribute(XML_DATA_TYPE);
            attrib.Value = dataType;
            node.Attributes.Append(attrib);
            AppendItems(doc, node, full);
        }

        /// <summary>
        /// Clears the collection, then reads the items below node. Node written by another kind of
        /// control or with another data type is refused.
        /// </summary>
        public LoadResultEnum FromXML(string controlType, string dataType, XmlNode node, bool full)
        {
            ClearItems();
            if (node == null)
            {
                return LoadResultEnum.NotValidData;
            }
            if (node.Attributes?[XML_CONTROL_TYPE] != null && node.Attributes[XML_CONTROL_TYPE].Value != controlType)
            {
                return LoadResultEnum.NotValidControlType;
            }
            if (node.Attributes?[XML_DATA_TYPE] != null && node.Attributes[XML_DATA_TYPE].Value != dataType)
            {
                return LoadResultEnum.NotValidData;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                SAE_Item_Base item = CreateItem(child.LocalName);
                if (item != null)
                {
                    item.LoadFromXmlNode(child, full);
                    AddItem(item);
                }
            }
            return LoadResultEnum.OK;
        }

        /// <summary>
        /// The items under a single root element, without type attributes.
        /// </summary>
        public string ToXML_string(bool full)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.AppendChild(doc.CreateNode(XmlNodeType.Element, XML_ROOT, null));
            AppendItems(doc, root, full);
            return doc.OuterXml;
        }

        private void AppendItems(XmlDocument doc, XmlNode node, bool full)
        {
            foreach (SAE_Item_Base item in SAE_ItemList)
            {
                node.AppendChild(item.ToXmlNode(doc, full));
            }
        }

        /// <summary>
        /// The item for an element name, or null for an unknown one.
        /// </summary>
        private static SAE_Item_Base CreateItem(string kind)
        {
            switch (kind)
            {
                case SAE_Item_Data_Base.ItemTypeName: return new SAE_Item_Data_Base();
                case SAE_Item_SPN_Base.ItemTypeName: return new SAE_Item_SPN_Base();
                case SAE_Item_SPN_Full.ItemTypeName: return new SAE_Item_SPN_Full();
                case SAE_Item_PGN_Full.PgnFullTypeName: return new SAE_Item_PGN_Full();
                case SAE_TraceRecordItem.TraceRecordItemTypeName: return new SAE_TraceRecordItem();
                case SAE_Item_DM_Base.DmItemKindName: return new SAE_Item_DM_Base();
                case SAE_Item_DTC.DtcItemKindName: return new SAE_Item_DTC();
            }
            return null;
        }
        #endregion
    }
}
