/*
 * Holds a PGN number and a byte payload together with position, message length and transport
 * session state, and writes the PGN number, payload length and payload bytes to XML attributes and
 * reads them back. SetData either copies a given array or allocates a new one filled with 0xFF or
 * a chosen byte. BuildXmlNode and LoadFromXml each call the base class's version first and then
 * add or read their own attributes on the same node. On load, a DATA_BYTES attribute replaces
 * whatever array DATA_LENGTH allocated, so the stored length only decides the payload when the
 * byte list is absent.
 */
using System;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration;
using System.Xml;
using App.Grid;
using TransportProtocol = Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    public class SAE_Item_Data_Base : SAE_Item_Base
    {
        #region Properties

        UInt32 m_PGN_Number = 0;
        internal UInt32 PGN_Number
        {
            get { return m_PGN_Number; }
            set { m_PGN_Number = value; }
        }

        private byte[] m_Data = null;
        internal byte[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        int m_DataPosition = 0;
        internal int DataPosition
        {
            get { return m_DataPosition; }
            set { m_DataPosition = value; }
        }
        /// <summary>
        /// Returns 0 while Data is null, so the XML writer's loop runs zero times instead of
        /// failing.
        /// </summary>
        internal int DataLength
        {
            get { return Data?.Length ?? 0; }
        }


        /// <summary>
        /// Starts at -1; nothing in this class assigns it.
        /// </summary>
        int m_MessageLength = -1;
        internal int MessageLength
        {
            get { return m_MessageLength; }
            set { m_MessageLength = value; }
        }

        internal const string ItemTypeName = "SAE_ITEM_DATA_BASE";

        /// <summary>
        /// Returns the same text as ItemTypeName, but as a separate literal, so the two only agree
        /// while both strings match.
        /// </summary>
        internal override string ItemName
        {
            get
            {
                return "SAE_ITEM_DATA_BASE";
            }
        }


        TransportSession m_TP = null;

        internal TransportSession TP
        {
            get { return m_TP; }
            set { m_TP = value; }
        }

        /// <summary>
        /// A new item starts in the Idle queue state.
        /// </summary>
        TransportProtocol.J1939_TP_QueueEnum m_J1939_TP_Queue = TransportProtocol.J1939_TP_QueueEnum.Idle;
        internal TransportProtocol.J1939_TP_QueueEnum J1939_TP_Queue 
        {
            get { return m_J1939_TP_Queue;  }
            set { m_J1939_TP_Queue = value; }
        }

        #endregion

        internal void SetData(byte[] data)
        {
            // Clone stores a copy, so later changes to the caller's array do not reach Data; a
            // null argument throws NullReferenceException.
            Data = (byte[])data.Clone();
        }
        internal void SetData(int dataLength)
        {
            // Every byte becomes 0xFF, e.g. SetData(3) gives {255, 255, 255}; 0 gives an empty
            // array and a negative length throws OverflowException.
            Data = new byte[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                Data[i] = 0xff;
            }
        }
        internal void SetData(int dataLength, byte value)
        {
            // Same as the overload above but with the caller's fill value, e.g. SetData(2, 0)
            // gives {0, 0}.
            Data = new byte[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                Data[i] = value;
            }
        }

        #region XML_Methods

        private const string NAME_PGN_NUMBER = "PGN_NUMBER";
        private const string NAME_DATA_LENGTH = "DATA_LENGTH";
        private const string NAME_DATA_BYTES = "DATA_BYTES";

        internal override XmlNode BuildXmlNode(XmlDocument sourceXML, bool addChild)
        {
            // The base call creates the node, so the attributes below are appended after the base
            // class's own.
            XmlNode newNode = base.BuildXmlNode(sourceXML, addChild);
            XmlAttribute attrib;
            //Adding PGN Number
            attrib = sourceXML.CreateAttribute(NAME_PGN_NUMBER);
            attrib.Value = PGN_Number.ToString();
            newNode.Attributes.Append(attrib);

            //Adding Data Length
            attrib = sourceXML.CreateAttribute(NAME_DATA_LENGTH);
            attrib.Value = DataLength.ToString();
            newNode.Attributes.Append(attrib);

            //Adding Data Array
            string tmrS = "";
            // Writes each byte in decimal with ';' between them and none at the end, e.g. {1, 255,
            // 0} becomes "1;255;0"; null or empty Data gives "".
            for (int i = 0; i < DataLength; i++)
            {
                tmrS += Data[i].ToString();
                if (i < Data.Length - 1)
                {
                    tmrS += ";";
                }
            }
            attrib = sourceXML.CreateAttribute(NAME_DATA_BYTES);
            attrib.Value = tmrS;
            newNode.Attributes.Append(attrib);




            return newNode;
        }

        

        //Read from XML
        internal override void LoadFromXml(XmlNode node, bool addChild)
        {
            base.LoadFromXml(node, addChild);

            if (node.Attributes[NAME_PGN_NUMBER] != null)
            {
                UInt32 pgnNumber;
                // A value that does not parse as UInt32 leaves the current PGN number unchanged.
                if (UInt32.TryParse(node.Attributes[NAME_PGN_NUMBER].Value, out pgnNumber))
                {
                    this.PGN_Number = pgnNumber;
                }
            }
            if (node.Attributes[NAME_DATA_LENGTH] != null)
            {
                int dataLength;
                // Allocates a zeroed array of the stored length; a parsed negative length throws
                // OverflowException.
                if (int.TryParse(node.Attributes[NAME_DATA_LENGTH].Value, out dataLength))
                {
                    this.Data = new byte[dataLength];
                }
            }

            if (node.Attributes[NAME_DATA_BYTES] != null)
            {
                // An empty attribute is mapped to an empty array because "".Split(';') would yield
                // one empty entry and so a one-byte payload.
                string[] byteTexts = node.Attributes[NAME_DATA_BYTES].Value == "" ? new string[0] : node.Attributes[NAME_DATA_BYTES].Value.Split(';');
                this.Data = new byte[byteTexts.Length];
                for (int i = 0; i < byteTexts.Length; i++)
                {
                    // Entries that fail byte.TryParse stay 0, e.g. "1;x;300" loads as {1, 0, 0}.
                    byte byteValue = 0;
                    if (byte.TryParse(byteTexts[i], out byteValue))
                    {
                        this.Data[i] = byteValue;
                    }
                }
            }

        }



        #endregion
    }
}
