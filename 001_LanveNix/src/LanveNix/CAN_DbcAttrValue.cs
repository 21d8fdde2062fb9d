/*
 * Turns one attribute-value line into an object whose filled fields depend on the object kind
 * named after the attribute name. FromString takes token 1, with its quotes stripped, as the name,
 * then branches on token 2. The SG_, BO_, BU_ and EV_ kinds fill the matching target fields and
 * the value, and any other token 2 becomes the value itself. Fields whose tokens are missing stay
 * null.
 */
using System;

namespace LanveNix
{
    public class CAN_DbcAttrValue
    {
        string m_Name;
        string m_AttrValue;
        /// <summary>
        /// Stays NONE when the line has two or fewer tokens, or when token 2 is not one of the four
        /// kind markers.
        /// </summary>
        CAN_DbcObjectTypeEnum m_ObjectType = CAN_DbcObjectTypeEnum.NONE;

        string m_NodeName;
        string m_MessageID;
        string m_SignalName;
        string m_EnvVarName;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string AttrValue
        {
            get { return m_AttrValue; }
            set { m_AttrValue = value; }
        }
        public CAN_DbcObjectTypeEnum ObjectType
        {
            get { return m_ObjectType; }
            set { m_ObjectType = value; }
        }
        public string NodeName
        {
            get { return m_NodeName; }
            set { m_NodeName = value; }
        }
        public string MessageID
        {
            get { return m_MessageID; }
            set { m_MessageID = value; }
        }
        public string SignalName
        {
            get { return m_SignalName; }
            set { m_SignalName = value; }
        }
        public string EnvVarName
        {
            get { return m_EnvVarName; }
            set { m_EnvVarName = value; }
        }

        //BA_ "GenSigStartValue" SG_ 2147483786 Mux_Idx 65535;
        //BA_ "GenMsgSendType" BO_ 2147484123 0;//Actually this should be an enum
        //BA_ "GenMsgFastOnStart" BO_ 2147484123 3000;
        //BA_ "GenMsgNrOfRepetition" BO_ 2147484123 0;
        //BA_ "GenMsgStartDelayTime" BO_ 2147484123 1000;
        //BA_ "BusType" "CAN";
        //BA_ "ProtocolType" "J1939";
        //BA_ "GenSigStartValue" SG_ 2147483888 reqAreaHeatLocNum 0;
        //BA_ "GenSigSendType" SG_ 2147483888 reqAreaHeatLocNum 0;
        //BA_ "GenMsgSendType" BO_ 2147483888 0;
        //BA_ EV_ "QualifiedName" "foo";

        static public CAN_DbcAttrValue FromString(string s)
        {
            CAN_DbcAttrValue aAttrValue = new CAN_DbcAttrValue();

            // This is a plain split on single spaces, unlike the quote-aware split used for
            // attribute definitions. A quoted value holding a space, such as "On Change", is cut
            // into several tokens, and only its first piece lands in AttrValue. A double space
            // also gives an empty token and shifts every later position.
            string[] sElement = s.Split(new char[] { ' ' });
            if (sElement.Length > 1)
            {
                aAttrValue.Name = CAN_Dbc.ReplaceQuotes(sElement[1]);
            }

            if (sElement.Length > 2)
            {
                string s1 = sElement[2];
                // For `BA_ "GenSigStartValue" SG_ 2147483786 Mux_Idx 65535;` the tokens are 0 BA_,
                // 1 the name, 2 SG_, 3 the message id, 4 Mux_Idx and 5 `65535;`.
                if (s1 == "EV_")
                {
                    aAttrValue.ObjectType = CAN_DbcObjectTypeEnum.EV;
                    if (sElement.Length > 3)
                    {
                        aAttrValue.EnvVarName = sElement[3];
                    }
                    if (sElement.Length > 4)
                    {
                        aAttrValue.AttrValue = CAN_Dbc.Replace(';', sElement[4]);
                    }
                }
                else if (s1 == "SG_")
                {
                    aAttrValue.ObjectType = CAN_DbcObjectTypeEnum.SG;
                    if (sElement.Length > 3)
                    {
                        // The message id is kept as text, for example "2147483786", and is never
                        // parsed to a number here.
                        aAttrValue.MessageID = sElement[3];
                    }
                    if (sElement.Length > 4)
                    {
                        aAttrValue.SignalName = sElement[4];
                    }
                    if (sElement.Length > 5)
                    {
                        aAttrValue.AttrValue = CAN_Dbc.Replace(';', sElement[5]);
                    }
                }
                else if (s1 == "BO_")
                {
                    aAttrValue.ObjectType = CAN_DbcObjectTypeEnum.BO;
                    if (sElement.Length > 3)
                    {
                        // For `BA_ "GenMsgFastOnStart" BO_ 2147484123 3000;` this takes
                        // 2147484123, and token 4 `3000;` becomes the value.
                        aAttrValue.MessageID = sElement[3];
                    }
                    if (sElement.Length > 4)
                    {
                        aAttrValue.AttrValue = CAN_Dbc.Replace(';', sElement[4]);
                    }
                }
                else if (s1 == "BU_")
                {
                    aAttrValue.ObjectType = CAN_DbcObjectTypeEnum.BU;
                    if (sElement.Length > 3)
                    {
                        // BU_ lines carry a node name in token 3 instead of a message id, with the
                        // value in token 4.
                        aAttrValue.NodeName = sElement[3];
                    }
                    if (sElement.Length > 4)
                    {
                        aAttrValue.AttrValue = CAN_Dbc.Replace(';', sElement[4]);
                    }
                }
                else
                {
                    // As in the other branches the closing ';' goes. `BA_ "BusType" "CAN";` stores
                    // "CAN" with its quotes.
                    aAttrValue.AttrValue = CAN_Dbc.Replace(';', sElement[2]);
                }
            }
            // The object is returned even when only a few tokens exist, so callers can get a
            // partly filled result.
            return aAttrValue;
        }

    }
}
