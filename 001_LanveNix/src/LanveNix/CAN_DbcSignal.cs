using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanveNix
{
    /// <summary>
    /// One signal of a DBC message (an SG_ line) with its attribute values.
    /// </summary>
    public class CAN_DbcSignal
    {
        string m_Name;
        int m_SPN;
        int m_StartBit;
        int m_Size;
        double m_Factor;
        double m_Offset;
        double m_Min;
        double m_Max;
        List<CAN_DbcAttrValue> m_Attributes = new List<CAN_DbcAttrValue>();

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// 0 until an attribute whose name contains SPN sets it.
        /// </summary>
        public int SPN
        {
            get { return m_SPN; }
            set { m_SPN = value; }
        }
        public int StartBit
        {
            get { return m_StartBit; }
            set { m_StartBit = value; }
        }
        /// <summary>
        /// Length in bits.
        /// </summary>
        public int Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
        public double Factor
        {
            get { return m_Factor; }
            set { m_Factor = value; }
        }
        public double Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }
        public double Min
        {
            get { return m_Min; }
            set { m_Min = value; }
        }
        public double Max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }
        public List<CAN_DbcAttrValue> Attributes
        {
            get { return m_Attributes; }
            set { m_Attributes = value; }
        }

        // SG_ EngineSpeed : 24|16@1+ (0.125,0) [0|8031.875] "rpm" Vector__XXX
        // SG_ Mux M : 0|8@1+ (1,0) [0|255] "" Vector__XXX

        /// <summary>
        /// Reads `SG_ name [multiplexer] : start|size@order sign (factor,offset) [min|max] "unit"
        /// receivers`. The multiplexer token is skipped; byte order, sign and unit are not kept.
        /// Numbers are read in the invariant culture, as DBC files write them. A malformed line
        /// throws.
        /// </summary>
        static public CAN_DbcSignal FromString(string s)
        {
            char[] blanks = new char[] { ' ', '\t' };
            string line = s.Trim();
            int colon = line.IndexOf(':');
            string[] head = line.Substring(0, colon).Split(blanks, StringSplitOptions.RemoveEmptyEntries);
            string[] tail = line.Substring(colon + 1).Split(blanks, StringSplitOptions.RemoveEmptyEntries);

            string[] layout = tail[0].Split('|', '@');
            string[] scaling = tail[1].Trim('(', ')').Split(',');
            string[] range = tail[2].Trim('[', ']').Split('|');

            return new CAN_DbcSignal()
            {
                Name = head[1],
                StartBit = int.Parse(layout[0], CultureInfo.InvariantCulture),
                Size = int.Parse(layout[1], CultureInfo.InvariantCulture),
                Factor = double.Parse(scaling[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                Offset = double.Parse(scaling[1], NumberStyles.Float, CultureInfo.InvariantCulture),
                Min = double.Parse(range[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                Max = double.Parse(range[1], NumberStyles.Float, CultureInfo.InvariantCulture)
            };
        }
    }
}
