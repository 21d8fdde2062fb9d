using System;

namespace LanveNix
{
    /// <summary>
    /// One attribute definition line, split into space-separated tokens and read by position: token
    /// 1 is the object type, 2 the name, 3 the value type, 4 the default and 5 the value.
    /// </summary>
    public class CAN_DbcAttrDef
    {
        CAN_DbcObjectTypeEnum m_ObjectType;
        CAN_DbcValueTypeEnum m_ValueType;
        string m_Name;
        string m_AttrDefault;
        string m_AttrValue;

        public CAN_DbcObjectTypeEnum ObjectType
        {
            get { return m_ObjectType; }
            set { m_ObjectType = value; }
        }
        public CAN_DbcValueTypeEnum ValueType
        {
            get { return m_ValueType; }
            set { m_ValueType = value; }
        }
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string AttrDefault
        {
            get { return m_AttrDefault; }
            set { m_AttrDefault = value; }
        }
        public string AttrValue
        {
            get { return m_AttrValue; }
            set { m_AttrValue = value; }
        }

        //BA_DEF_ BO_ "NetMsgCycleTime" INT 0 0;
        //BA_DEF_ SG_ "GenSigStartValue" HEX 0 0;
        //BA_DEF_ SG_ "GenSigSendType" ENUM "Binary","Cycle Time","On Change","On Change / Write","On Write","On Write with Repetition","Repetition";
        //BA_DEF_ BO_ "GenMsgSendType" ENUM "Cyclic","IfActive","NoMsgSendType";
        //BA_DEF_ BO_ "GenMsgFastOnStart" INT 0 0;
        //BA_DEF_ BO_ "GenMsgNrOfRepetition" INT 0 0;
        //BA_DEF_ BO_ "GenMsgStartDelayTime" INT 0 0;
        //BA_DEF_  "BusType" STRING;
        //BA_DEF_  "ProtocolType" STRING;
        //BA_DEF_DEF_  "GenSigSendType" "";
        //BA_DEF_DEF_  "GenMsgSendType" "";
        //BA_DEF_DEF_ "GenMsgFastOnStart" 0;
        //BA_DEF_DEF_  "GenMsgNrOfRepetition" 0;
        //BA_DEF_DEF_  "GenMsgStartDelayTime" 0;
        //BA_DEF_DEF_  "BusType" "";
        //BA_DEF_DEF_  "ProtocolType" "CANopen";
        //BA_DEF_REL_ EV_ "RelAttr" STRING ;

        static public CAN_DbcAttrDef FromString(string s)
        {
            // These defaults are kept when a token is missing or not recognised: NONE object type,
            // INT value type and an empty name.
            CAN_DbcObjectTypeEnum objectType = CAN_DbcObjectTypeEnum.NONE;
            CAN_DbcValueTypeEnum valueType = CAN_DbcValueTypeEnum.INT;
            string name = "";

            // The split is on single spaces, so a double space gives an empty token and shifts the
            // later positions. For `BA_DEF_  "BusType" STRING;` token 1 is "", so the object type
            // stays NONE and the name comes from token 2. A space inside quotes does not split, so
            // an ENUM's quoted value list stays whole in token 4.
            string []sElement = System.Text.RegularExpressions.Regex.Split(s, " (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
            // The line must contain at least one space, otherwise this index throws
            // IndexOutOfRangeException.
            string s1 = sElement[1];

            if (s1 =="SG_")
            {
                objectType = CAN_DbcObjectTypeEnum.SG;
            }
            else if (s1 =="BO_")
            {
                objectType = CAN_DbcObjectTypeEnum.BO;
            }
            else if (s1 =="EV_")
            {
                objectType = CAN_DbcObjectTypeEnum.EV;
            }
            else if(s1 =="BU_")
            {
                objectType = CAN_DbcObjectTypeEnum.BU;
            }

            if (sElement.Length > 2)
            {
                name = CAN_Dbc.ReplaceQuotes(sElement[2]);
            }

            // Matching is exact and case-sensitive, so any other spelling leaves the INT default.
            if (sElement.Length > 3)
            {
                s1 = CAN_Dbc.Replace(';', sElement[3]);

                // A value type that specifies the value type of the attribute values.
                // The value types STRING, INT, HEX and FLOAT are available. 
                if (s1 == "HEX")
                {
                    valueType = CAN_DbcValueTypeEnum.HEX;
                }
                else if(s1 == "STRING")
                {
                    valueType = CAN_DbcValueTypeEnum.STRING;
                }
                else if (s1 == "FLOAT")
                {
                    valueType = CAN_DbcValueTypeEnum.FLOAT;
                }
                else if (s1 == "INT")
                {
                    valueType = CAN_DbcValueTypeEnum.INT;
                }
                else if (s1 == "ENUM")
                {
                    valueType = CAN_DbcValueTypeEnum.ENUM;
                }
            }

            // For `BA_DEF_ BO_ "NetMsgCycleTime" INT 0 0;` this gives BO and INT, the name from
            // "NetMsgCycleTime", default "0" and value "0;" with the semicolon kept. Missing
            // tokens 4 and 5 give "".
            return new CAN_DbcAttrDef()
            {
                ObjectType = objectType,
                ValueType = valueType,
                Name = CAN_Dbc.ReplaceQuotes(name),
                AttrDefault = sElement.Length > 4 ? sElement[4] : "",
                AttrValue = sElement.Length > 5 ? sElement[5] : ""
            };
        }

    }
}
