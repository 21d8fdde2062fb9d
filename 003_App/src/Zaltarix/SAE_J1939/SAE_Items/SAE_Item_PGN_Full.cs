/*
 * Holds one reported PGN entry: base item data, custom repetition-time and priority overrides, a
 * time stamp, and the SPN entries it contains. ID derives a hash key from the attached PGN
 * definition and the addresses. BuildXmlNode always writes both override attributes, and
 * LoadFromXml reads them back. The description and property child nodes are written only for a
 * full item and read only on a deep copy. HasMatchingSpn and CheckActivity scan the contained SPN
 * list.
 */
using System;
using System.Collections.Generic;

using H = App.Grid;
using System.Xml;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// This instance represents the overall data item, as reported by internal trace engine.
    /// </summary>
    public class SAE_Item_PGN_Full : SAE_Item_Data_Base
    {
        private const string XML_TAG_CUSTOM_REP_RATE = "REP_TIME";
        private const string XML_TAG_CUSTOM_PRIORITY = "PRIORITY";

        internal const string PgnFullTypeName = "SAE_ITEM_PGN_FULL";
        /// <summary>
        /// Set by the XML loader on a deep copy or by assignment. It stays null otherwise, so
        /// PgnLabel needs it set before use.
        /// </summary>
        H.PgnDescription m_Description = null;
        H.ItemProperties m_Properties = null;
        H.PgnDefinition m_InternalPGN = null;

        long m_TimeStamp = 0;
        /// <summary>
        /// Starts empty, so both HasMatchingSpn and CheckActivity return false until SPNs are
        /// added.
        /// </summary>
        List<SAE_Item_SPN_Full> m_SPNsInside = new List<SAE_Item_SPN_Full>();

        /// <summary>
        /// -1 means no override; the same sentinel applies to the custom priority below.
        /// </summary>
        int m_CustomRepRate = -1;
        int m_CustomPriority = -1;

        /// <summary>
        /// This is a default constructor. It is used by the internal XML parser.
        /// </summary>
        public SAE_Item_PGN_Full()
        {
        }


        internal string PgnLabel
        {
            get { return Description.PGN_Label; }
        }

        #region Properties
        internal H.PgnDescription Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }


        internal H.ItemProperties Properties
        {
            get { return m_Properties; }
            set { m_Properties = value; }
        }


        
        internal List<SAE_Item_SPN_Full> SPNsInside
        {
            get { return m_SPNsInside; }
            set { m_SPNsInside = value; }
        }



        internal override string ItemName { get { return PgnFullTypeName; } }


        #endregion


        #region Protected/Private Methods and Operators
        internal bool HasMatchingSpn()
        {
            // Find returns null when no SPN has MatchFilter set, so any single filter match is
            // enough to return true.
            return SPNsInside.Find(delegate(SAE_Item_SPN_Full x) { return (x).MatchFilter; }) != null;
        }

        #endregion

        internal H.PgnDefinition InternalPGN
        {
            get { return m_InternalPGN; }
            set { m_InternalPGN = value; }
        }

        /// <summary>
        /// Custom reporting rate, if set (not -1) - this overrides the PGN report rate
        /// </summary>
        public int CustomRepRate
        {
            get { return m_CustomRepRate; }
            set { m_CustomRepRate = value; }
        }


        /// <summary>
        /// Custom reporting priority, if set (not -1) - this overrides the PGN report priority
        /// </summary>
        public int CustomPriority
        {
            get { return m_CustomPriority; }
            set { m_CustomPriority = value; }
        }


        public long TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }

        public long ID
        {
            get
            {
                long hashedItemID = 0;
                // Without a PGN definition the ID is 0, so items that lack one all share that
                // value.
                if (InternalPGN != null)
                {
                    // Per J1939, a PDU format of 240 or more is a PDU2 group where the specific
                    // byte is a group extension, so it goes into the hash. Below 240 the
                    // destination is used, and 0xFF stands in when none is set. For example,
                    // format 239 with no destination hashes with 0xFF.
                    hashedItemID = InternalPGN.HashID(SourceAddress, ((InternalPGN.PDU_Format >= 240) ? InternalPGN.PDU_Specific : DestinationAddress.GetValueOrDefault(0xFF)));
                }

                return hashedItemID;
            }
        }

        #region XML
        internal override void LoadFromXml(System.Xml.XmlNode aXmlNode, bool isDeepCopy)
        {
            base.LoadFromXml(aXmlNode, isDeepCopy);


            // A missing or non-numeric attribute leaves the current value, which is -1 on a
            // freshly constructed item.
            if (aXmlNode.Attributes[XML_TAG_CUSTOM_REP_RATE] != null)
            {
                int localCustomRepRateValue;
                if (Int32.TryParse(aXmlNode.Attributes[XML_TAG_CUSTOM_REP_RATE].Value, out localCustomRepRateValue))
                {
                    CustomRepRate = localCustomRepRateValue;
                }
            }

            if (aXmlNode.Attributes[XML_TAG_CUSTOM_PRIORITY] != null)
            {
                byte localCustomPriorityValue;
                // Priority is parsed as a byte, so the -1 that BuildXmlNode writes for "no
                // override" fails to parse and is skipped. The value then stays at its current
                // setting instead of being set to -1.
                if (Byte.TryParse(aXmlNode.Attributes[XML_TAG_CUSTOM_PRIORITY].Value, out localCustomPriorityValue))
                {
                    CustomPriority = localCustomPriorityValue;
                }
            }

            


            // Description and properties are only replaced on a deep copy; a shallow load keeps
            // whatever objects are already attached.
            if (isDeepCopy)
            {
                foreach (XmlNode aNode in aXmlNode.ChildNodes)
                {
                    if (aNode.LocalName == H.PgnDescription.c_SAE_PGN_NAMES)
                    {
                        Description = H.PgnDescription.ParseNode(aNode);
                    }
                    if (aNode.LocalName == H.ItemProperties.c_SAE_PGN_PROPS)
                    {
                        Properties = H.ItemProperties.ParseNode(aNode);
                    }

                }
            }
        }


        internal override XmlNode BuildXmlNode(XmlDocument aXmlDocument, bool isFullItem)
        {
            XmlNode aXmlNode = base.BuildXmlNode(aXmlDocument, isFullItem);
            {
                // Both override attributes are written even when they hold -1, so the loader
                // always sees them.
                XmlAttribute aXmlAttribute = aXmlDocument.CreateAttribute(XML_TAG_CUSTOM_REP_RATE);
                aXmlAttribute.Value = CustomRepRate.ToString();
                aXmlNode.Attributes.Append(aXmlAttribute);
            }

            {
                XmlAttribute aXmlAttribute = aXmlDocument.CreateAttribute(XML_TAG_CUSTOM_PRIORITY);
                aXmlAttribute.Value = CustomPriority.ToString();
                aXmlNode.Attributes.Append(aXmlAttribute);
            }


            // Only a full item carries the description and property child nodes that LoadFromXml
            // picks up on a deep copy.
            if (isFullItem)
            {
                XmlNode aSummaryNode = H.PgnDescription.ToXmlNode(aXmlDocument, Description);

                aXmlNode.AppendChild(aSummaryNode);

                XmlNode propsXmlNode = H.ItemProperties.ToXmlNode(aXmlDocument, Properties);
                aXmlNode.AppendChild(propsXmlNode);
            }

            return aXmlNode;
        }


        public bool CheckActivity()
        {
            bool hasActivityTrue = false;
            int index = 0;
            // Stops at the first active SPN; an empty list yields false.
            while (index < SPNsInside.Count)
            {
                if (SPNsInside[index].IsActive) { hasActivityTrue = true; break; }
                index++;
            }

            return hasActivityTrue;
        }




        internal override bool MatchesItem(SAE_Item_Base other)
        {
            SAE_Item_PGN_Full pgn = other as SAE_Item_PGN_Full;
            if (pgn != null)
            {
                // Equality covers the PGN number and both addresses, so a null destination matches
                // only another null destination.
                if (pgn?.PGN_Number == PGN_Number)
                {
                    if (pgn.SourceAddress == SourceAddress)
                    {
                        if (pgn.DestinationAddress == DestinationAddress)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        #endregion
    }
}
