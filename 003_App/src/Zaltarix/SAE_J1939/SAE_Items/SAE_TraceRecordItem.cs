/*
 * Represents one trace entry: it adds a raw CAN identifier, a time stamp, direction and marking
 * flags, and attached properties and PGN definition to the base data item. The CAN ID and time
 * stamp round-trip through XML as extra attributes on the base node. Clone copies the identifying
 * fields and an independent copy of the data bytes. MatchesItem treats records as the same entry
 * when their time stamp and both addresses agree.
 */
using System;

using H = App.Grid;
using System.Xml;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Class is used to represent a single trace entry, consisting of
    /// CANbus columns, additional parser columns, and raw byte data (the main part of the data stream).
    /// The list of this objects can be saved/loaded from a disk.
    /// </summary>
    public class SAE_TraceRecordItem : SAE_Item_Data_Base
    {
        private const string XML_TAG_TIME_STAMP = "TIME_STAMP";
        private const string XML_TAG_CAN_ID = "CAN_ID";


        internal const string TraceRecordItemTypeName = "SAE_TRACE_RECORD_ITEM";
        internal override string ItemName { get { return TraceRecordItemTypeName; } }
        public SAE_TraceRecordItem()
        {
        }

        #region Properties
        long m_TimeStamp;
        /// <summary>
        /// This flag and the two below are not written to XML and are not copied by Clone.
        /// </summary>
        bool m_WasSent;
        bool m_IsAssembled;
        bool m_IsMarked;
        UInt32 m_CAN_ID;

        H.ItemProperties m_Properties = null;
        H.PgnDefinition m_InternalPGN = null;

        public long TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }


        public bool WasSent
        {
            get { return m_WasSent; }
            set { m_WasSent = value; }
        }

        public bool IsAssembled
        {
            get { return m_IsAssembled; }
            set { m_IsAssembled = value; }
        }

        public bool IsMarked
        {
            get { return m_IsMarked; }
            set { m_IsMarked = value; }
        }

        public UInt32 CAN_ID
        {
            get { return m_CAN_ID; }
            set { m_CAN_ID = value; }
        }

        internal H.ItemProperties Properties
        {
            get { return m_Properties; }
            set { m_Properties = value; }
        }

        internal H.PgnDefinition InternalPGN
        {
            get { return m_InternalPGN; }
            set { m_InternalPGN = value; }
        }


        #endregion

        #region Protected/Private Methods and Operators

        internal override bool MatchesItem(SAE_Item_Base other)
        {
            SAE_TraceRecordItem record = other as SAE_TraceRecordItem;
            if (record != null)
            {
                // PGN number, CAN ID and data bytes are not compared, so two records with the same
                // time stamp and addresses match even if their payloads differ.
                if (record.TimeStamp == TimeStamp &&
                    record.SourceAddress == SourceAddress &&
                    record.DestinationAddress == DestinationAddress)
                {
                    return true;
                } 
            } 
            return false;
        }

        internal SAE_TraceRecordItem Clone()
        {
            // Properties and the three flags are left at their defaults in the copy. InternalPGN
            // is shared by reference.
            SAE_TraceRecordItem trci = new SAE_TraceRecordItem();

            trci.CAN_ID = CAN_ID;
            trci.TimeStamp = TimeStamp;
            trci.SourceAddress = SourceAddress;
            trci.DestinationAddress = DestinationAddress;
            trci.PGN_Number = PGN_Number;
            trci.InternalPGN = InternalPGN;
            // The byte array is cloned so that editing the copy's bytes does not change this
            // record. Data must not be null here.
            trci.Data = (byte[])(Data.Clone());
            return trci;
        }


        #endregion

        #region XML
        /// <summary>
        /// Only the CAN ID and time stamp are added on top of the base node; isFullItem is merely
        /// passed on to the base.
        /// </summary>
        internal override XmlNode BuildXmlNode(XmlDocument aXmlDocument, bool isFullItem)
        {
            XmlNode aXmlNode = base.BuildXmlNode(aXmlDocument, isFullItem);
            {
                XmlAttribute aXmlAttribute = aXmlDocument.CreateAttribute(XML_TAG_CAN_ID);
                aXmlAttribute.Value = CAN_ID.ToString();
                aXmlNode.Attributes.Append(aXmlAttribute);
            }

            {
                XmlAttribute aXmlAttribute = aXmlDocument.CreateAttribute(XML_TAG_TIME_STAMP);
                aXmlAttribute.Value = TimeStamp.ToString();
                aXmlNode.Attributes.Append(aXmlAttribute);
            }

            return aXmlNode;
        }

        internal override void LoadFromXml(XmlNode aXmlNode, bool isDeepCopy)
        {
            base.LoadFromXml(aXmlNode, isDeepCopy);

            // Both attributes below are optional. A missing or unparsable value, such as a CAN ID
            // outside the UInt32 range, leaves the current property unchanged rather than
            // resetting it to 0.
            UInt32 local_CAN_ID = 0;
            if (aXmlNode.Attributes[XML_TAG_CAN_ID] != null) 
            if (UInt32.TryParse(aXmlNode.Attributes[XML_TAG_CAN_ID].Value, out local_CAN_ID))
            {
                CAN_ID = local_CAN_ID;
            }


            long time = 0;
            // The time stamp is expected as decimal Int64 text, matching what BuildXmlNode writes
            // with ToString.
            if (aXmlNode.Attributes[XML_TAG_TIME_STAMP] != null) 
            if (Int64.TryParse(aXmlNode.Attributes[XML_TAG_TIME_STAMP].Value, out time))
            {
                TimeStamp = time;
            }

        }



        #endregion


    }
}
