using System;
using System.Collections.Generic;

namespace LanveNix
{
    /// <summary>
    /// One message of a DBC file (a BO_ line) with its signals and attribute values. The J1939
    /// fields come from the 29-bit identifier.
    /// </summary>
    public class CAN_DbcMsg
    {
        uint m_ID_raw;
        string m_Name;
        int m_PGN;
        int m_SourceAddress;
        byte m_Priority;
        int m_Size;
        int m_CycleTime;
        List<CAN_DbcSignal> m_Signals = new List<CAN_DbcSignal>();
        List<CAN_DbcAttrValue> m_Attributes = new List<CAN_DbcAttrValue>();

        /// <summary>
        /// The identifier as written in the file; bit 31 marks an extended frame. Its decimal text
        /// is what BA_ ... BO_ lines refer to.
        /// </summary>
        public uint ID_raw
        {
            get { return m_ID_raw; }
            set { m_ID_raw = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public int PGN
        {
            get { return m_PGN; }
            set { m_PGN = value; }
        }
        public int SourceAddress
        {
            get { return m_SourceAddress; }
            set { m_SourceAddress = value; }
        }
        public byte Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }
        /// <summary>
        /// Data length in bytes (the DLC).
        /// </summary>
        public int Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
        /// <summary>
        /// 0 until a GenMsgCycleTime attribute sets it.
        /// </summary>
        public int CycleTime
        {
            get { return m_CycleTime; }
            set { m_CycleTime = value; }
        }
        public List<CAN_DbcSignal> Signals
        {
            get { return m_Signals; }
            set { m_Signals = value; }
        }
        public List<CAN_DbcAttrValue> Attributes
        {
            get { return m_Attributes; }
            set { m_Attributes = value; }
        }

        //BO_ 2364540158 EEC1: 8 Engine
        //BO_ 2566853153 PropB : 8 Engine

        /// <summary>
        /// Reads `BO_ id name: dlc transmitter`. A malformed line throws.
        /// </summary>
        static public CAN_DbcMsg FromString(string s)
        {
            char[] blanks = new char[] { ' ', '\t' };
            string line = s.Trim();
            int colon = line.IndexOf(':');
            string[] head = line.Substring(0, colon).Split(blanks, StringSplitOptions.RemoveEmptyEntries);
            string[] tail = line.Substring(colon + 1).Split(blanks, StringSplitOptions.RemoveEmptyEntries);

            uint id = uint.Parse(head[1]);
            uint id29 = id & 0x1FFFFFFF;
            int pgn = (int)((id29 >> 8) & 0x3FFFF);
            // PDU1 (PF below 240): the low byte is the destination address, not part of the PGN.
            if (((id29 >> 16) & 0xFF) < 240)
            {
                pgn &= 0x3FF00;
            }

            return new CAN_DbcMsg()
            {
                ID_raw = id,
                Name = head[2],
                PGN = pgn,
                SourceAddress = (int)(id29 & 0xFF),
                Priority = (byte)((id29 >> 26) & 7),
                Size = int.Parse(tail[0])
            };
        }
    }
}
