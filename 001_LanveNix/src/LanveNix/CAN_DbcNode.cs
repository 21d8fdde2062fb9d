using System.Collections.Generic;

namespace LanveNix
{
    /// <summary>
    /// One transmitting node of a DBC file, found from the source addresses of its messages.
    /// </summary>
    public class CAN_DbcNode
    {
        string m_Name = "";
        int m_SourceAddress;
        bool m_UseNode = true;
        List<CAN_DbcMsg> m_Messages = new List<CAN_DbcMsg>();
        List<CAN_DbcSignal> m_Signals = new List<CAN_DbcSignal>();

        public CAN_DbcNode()
        {
        }

        /// <summary>
        /// "" until a BU_ "SourceAddress" attribute names the node.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public int SourceAddress
        {
            get { return m_SourceAddress; }
            set { m_SourceAddress = value; }
        }
        /// <summary>
        /// Whether the import applies this node to an ECU; every node is used until the user
        /// clears it.
        /// </summary>
        public bool UseNode
        {
            get { return m_UseNode; }
            set { m_UseNode = value; }
        }
        public List<CAN_DbcMsg> Messages
        {
            get { return m_Messages; }
            set { m_Messages = value; }
        }
        public List<CAN_DbcSignal> Signals
        {
            get { return m_Signals; }
            set { m_Signals = value; }
        }
    }
}
