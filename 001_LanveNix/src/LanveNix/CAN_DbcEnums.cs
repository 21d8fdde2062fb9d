namespace LanveNix
{
    /// <summary>
    /// Object a DBC attribute line refers to: none, a node (BU_), a message (BO_), a signal (SG_)
    /// or an environment variable (EV_).
    /// </summary>
    public enum CAN_DbcObjectTypeEnum { NONE = 0, BU, BO, SG, EV }

    /// <summary>
    /// Value type of a DBC attribute definition.
    /// </summary>
    public enum CAN_DbcValueTypeEnum { INT = 0, HEX, FLOAT, STRING, ENUM }
}
