using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Class <SAE_Item_DM_Base >: Base for all DMs items
    /// </summary>
    public class SAE_Item_DM_Base : SAE_Item_Base
    {
        #region Constants

        /// <summary>
        /// XML attribute name; changing it stops previously saved files from loading their DM type.
        /// </summary>
        private static string XML_DM_TYPE = "DM_TYPE";



        internal const string DmItemKindName = "SAE_ITEM_DM_BASE";
        #endregion

        #region Local variables
        /// <summary>
        /// The type of the DM
        /// </summary>
        private J1939_DM_MessageTypeEnum dmType;


        /// <summary>
        /// The value of DM Lamp status (DM1 / DM12)
        /// </summary>
        private J1939_DM_WholeMessageStatus_Full statusFull = new J1939_DM_WholeMessageStatus_Full(0xFF, 0xFF);





        #endregion

        #region Constructors



        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the type of the DM.
        /// </summary>
        /// <value>
        /// The type of the DM.
        /// </value>
        internal J1939_DM_MessageTypeEnum DM_Type
        {
            get { return dmType; }
            set { dmType = value; }
        }

        /// <summary>
        /// Gets or sets the status_ full.
        /// </summary>
        /// <value>
        /// The status_ full.
        /// </value>
        internal J1939_DM_WholeMessageStatus_Full Status_Full
        {
            get { return statusFull; }
            set { statusFull = value; }
        }
        /// <summary>
        /// Gets the description of the item.
        /// </summary>
        /// <value>
        /// The description of the item.
        /// </value>
        override internal string Description
        {
            get { return "SAE_J1939 DM_"; }
        }



        #endregion

        #region Public methods






        /// <summary>
        /// Merges the lamp status of this item with the previous one.
        /// </summary>
        /// <param name="previousLampStatus">The previous lamp status.</param>
        /// <param name="thisLampStatus">The this lamp status.</param>
        /// <returns></returns>
        internal static J1939_DM_LampStatusEnum MergeLampStatus(J1939_DM_OneLampAndFlashStatus previousLampStatus, J1939_DM_OneLampAndFlashStatus thisLampStatus)
        {
            // ON wins over every other value. For example, previous ON with this OFF gives ON, and
            // previous OFF with this ON gives ON.
            J1939_DM_LampStatusEnum lampStatus;
            lampStatus = thisLampStatus.LampStatus;
            if (lampStatus == J1939_DM_LampStatusEnum.OFF)
            {
                if (previousLampStatus.LampStatus == J1939_DM_LampStatusEnum.ON)
                {
                    return J1939_DM_LampStatusEnum.ON;
                }
                else
                {
                    // Gives OFF: this lamp is OFF and the previous one is not ON.
                    return thisLampStatus.LampStatus;
                }
            }
            else if (lampStatus == J1939_DM_LampStatusEnum.ON)
            {
                return J1939_DM_LampStatusEnum.ON;
            }
            // Values other than ON and OFF leave the previous lamp status unchanged.
            return previousLampStatus.LampStatus;
        }



        /// <summary>
        /// Function realizing OR between the lamp flash status for ON values between previous and new one
        /// </summary>
        /// <param name="previousLampStatus">The previous lamp status.</param>
        /// <param name="thisLampStatus">The this lamp status.</param>
        /// <returns></returns>
        internal static J1939_DM_LampFlashStatusEnum MergeLampFlashStatus(J1939_DM_OneLampAndFlashStatus previousLampStatus, J1939_DM_OneLampAndFlashStatus thisLampStatus)
        {
            J1939_DM_LampFlashStatusEnum lampFlashStatus;
            // SLOW is also the result for any flash value not handled by the switch.
            lampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;

            // The flash state of a lamp that is not ON never affects the merged result.
            if (thisLampStatus.LampStatus != J1939_DM_LampStatusEnum.ON)
            {
                return previousLampStatus.LampFlashStatus;
            }

            switch (thisLampStatus.LampFlashStatus)
            {
                // NOT overrides everything. Once any ON lamp reports NOT, every later merge keeps
                // NOT.
                case J1939_DM_LampFlashStatusEnum.NOT:
                    {
                        lampFlashStatus = J1939_DM_LampFlashStatusEnum.NOT;
                        break;
                    }
                // Unless NOT was already reached, FAST replaces the previous value, and a later
                // ON/SLOW keeps it, so ON/SLOW and ON/FAST give FAST in either order.
                case J1939_DM_LampFlashStatusEnum.FAST:
                    {
                        if (previousLampStatus.LampFlashStatus == J1939_DM_LampFlashStatusEnum.NOT)
                        {
                            lampFlashStatus = J1939_DM_LampFlashStatusEnum.NOT;
                        }
                        else
                        {
                            lampFlashStatus = J1939_DM_LampFlashStatusEnum.FAST;
                        }
                        break;
                    }
                case J1939_DM_LampFlashStatusEnum.SLOW:
                    {
                        if (previousLampStatus.LampFlashStatus == J1939_DM_LampFlashStatusEnum.NOT)
                        {
                            lampFlashStatus = J1939_DM_LampFlashStatusEnum.NOT;
                        }
                        else
                            if (previousLampStatus.LampFlashStatus == J1939_DM_LampFlashStatusEnum.FAST)
                        {
                            lampFlashStatus = J1939_DM_LampFlashStatusEnum.FAST;
                        }
                        else
                        {
                            lampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
                        }
                        break;
                    }
            }
            return lampFlashStatus;
        }


        /// <summary>
        /// Builds the whole message status from all the active items of the collection.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        internal static J1939_DM_WholeMessageStatus_Full BuildWholeMessageStatus(SAE_Items_DM_Collection source)
        {
            // Every lamp starts OFF with flash SLOW. An empty collection, or one with no active
            // items, returns exactly this state.
            J1939_DM_WholeMessageStatus_Full results = new J1939_DM_WholeMessageStatus_Full(0xFF, 0xFF);
            // reset all lamps
            results.StatusMIL.LampStatus = J1939_DM_LampStatusEnum.OFF;
            results.StatusMIL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
            // reset all lamps
            results.StatusAWL.LampStatus = J1939_DM_LampStatusEnum.OFF;
            results.StatusAWL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
            // reset all lamps
            results.StatusRSL.LampStatus = J1939_DM_LampStatusEnum.OFF;
            results.StatusRSL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
            // reset all lamps
            results.StatusPL.LampStatus = J1939_DM_LampStatusEnum.OFF;
            results.StatusPL.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;

            // Item order does not matter for the flash states: any ON item with NOT gives NOT,
            // else any ON item with FAST gives FAST, else SLOW.
            for (int cc = 0; cc < source.Count; cc++)
            {
                // only the active DTCs are taken into account 
                if (source[cc].IsActive == true)
                {
                    // Every active item is expected to be an SAE_Item_DM_Base, because the cast
                    // result is used without a check.
                    results.StatusPL.LampStatus = MergeLampStatus(results.StatusPL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusPL);
                    results.StatusAWL.LampStatus = MergeLampStatus(results.StatusAWL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusAWL);
                    results.StatusRSL.LampStatus = MergeLampStatus(results.StatusRSL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusRSL);
                    results.StatusMIL.LampStatus = MergeLampStatus(results.StatusMIL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusMIL);

                    // Flash merges read only the previous flash value and this item's lamp state,
                    // so each one runs independently of the lamp merge above.
                    results.StatusPL.LampFlashStatus = MergeLampFlashStatus(results.StatusPL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusPL);
                    results.StatusAWL.LampFlashStatus = MergeLampFlashStatus(results.StatusAWL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusAWL);
                    results.StatusRSL.LampFlashStatus = MergeLampFlashStatus(results.StatusRSL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusRSL);
                    results.StatusMIL.LampFlashStatus = MergeLampFlashStatus(results.StatusMIL, (source[cc] as SAE_Item_DM_Base).Status_Full.StatusMIL);
                }
            }
            // Runs after the loop, so B0 and B1 are taken from the final merged state rather than
            // from any intermediate one.
            results.B0 = results.Byte_0;
            results.B1 = results.Byte_1;
            return results;
        }
        #endregion

        #region XML
        /// <summary>
        /// Writes the item to an XML node.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="isFullXml">The is full XML.</param>
        /// <returns></returns>
        internal override XmlNode ToXmlNode(XmlDocument doc, bool isFullXml)
        {
            // The base writes its own attributes first, and this method adds the DM type and the
            // status child to that node.
            XmlNode result = base.ToXmlNode(doc, isFullXml);
            XmlAttribute attribute = doc.CreateAttribute(XML_DM_TYPE);

            // The enum is stored by name, so renaming its members breaks loading of existing
            // files.
            attribute.Value = this.DM_Type.ToString();
            result.Attributes.Append(attribute);

            XmlNode xmlNode = J1939_DM_WholeMessageStatus_Full.ToXML(doc, this.Status_Full);
            result.AppendChild(xmlNode);
            return result;
        }



        /// <summary>
        /// Loads the item from an XML node.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="isFullXml">The is full XML.</param>
        internal override void LoadFromXmlNode(XmlNode message, bool isFullXml)
        {
            base.LoadFromXmlNode(message, isFullXml);
            // If the attribute is missing, the current DM_Type is kept.
            if (message.Attributes[XML_DM_TYPE] != null)
            {
                J1939_DM_MessageTypeEnum parsedType;
                parsedType = J1939_DM_MessageTypeEnum.NOT_SET;
                // On a failed parse TryParse resets parsedType to the enum's zero value, and DM_Type is
                // still overwritten with it.
                Enum.TryParse<J1939_DM_MessageTypeEnum>(message.Attributes[XML_DM_TYPE].Value, out parsedType);
                DM_Type = parsedType;
            }
            IEnumerator enumerator = message.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;
                    // A missing status child keeps the current Status_Full. If there are several,
                    // the last one wins.
                    if (xmlNode.LocalName == J1939_DM_WholeMessageStatus_Full.XML_STATUS)
                        Status_Full = J1939_DM_WholeMessageStatus_Full.FromXML(xmlNode);
                }
            }
            finally
            {
                // Mirrors the disposal a foreach loop would do.
                IDisposable xmlNode = enumerator as IDisposable;
                if (xmlNode != null)
                    xmlNode.Dispose();
            }
        }

        #endregion


    }
}
