using System;
using System.Collections;
using System.Xml;
using App.Grid;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Class <SAE_Item_DTC> contains all the information related to a DTC. It inherits from SAE_Item_collection
    /// </summary>
    public class SAE_Item_DTC : SAE_Item_DM_Base
    {
        #region Constants
        /// <summary>
        /// The Identifier for XML serial FMI 
        /// </summary>
        private static string XML_FMI = "FMI";
        /// <summary>
        /// The attribute names below are part of the saved file format and must match between
        /// saving and loading.
        /// </summary>
        private static string XML_SPN_NUMBER = "SPN_NUMBER";
        private static string XML_OCC = "OCC";

        internal const string DtcItemKindName = "SAE_ITEM_DTC";
        #endregion

        #region Local variables

        /// <summary>
        /// The SPN number
        /// </summary>
        uint spnNumber; // SPN

        /// <summary>
        /// The text description of the SPN
        /// </summary>
        SpnDescription spnDescription;


        /// <summary>
        /// The text description of the PGN
        /// </summary>
        PgnDescription pgnDescription;

        /// <summary>
        /// The failure mode indicator
        /// </summary>
        byte fmi; //FMI

        /// <summary>
        /// The occurence count
        /// </summary>
        uint occurence; // OCC

        #endregion

        #region Constructors



        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the spn number.
        /// </summary>
        /// <value>
        /// The spn number.
        /// </value>
        internal uint SPN_Number
        {
            get { return this.spnNumber; }
            set { this.spnNumber = value; }
        }

        /// <summary>
        /// Gets or sets the text description of the SPN.
        /// </summary>
        /// <value>
        /// The SPN description.
        /// </value>
        internal SpnDescription SPN_description
        {
            get { return this.spnDescription; }
            set { this.spnDescription = value; }
        }

        /// <summary>
        /// Gets or sets the PGN description.
        /// </summary>
        /// <value>
        /// The PGN description.
        /// </value>
        internal PgnDescription PGN_description
        {
            get { return this.pgnDescription; }
            set { this.pgnDescription = value; }
        }
        /// <summary>
        /// Gets or sets the failure mode indicator.
        /// </summary>
        /// <value>
        /// The failure mode indicator.
        /// </value>
        internal byte FMI
        {
            get { return this.fmi; }
            set { this.fmi = value; }
        }

        /// <summary>
        /// Gets or sets how many times this DTC has been seen..
        /// </summary>
        /// <value>
        /// The occurence.
        /// </value>
        internal uint Occurence
        {
            get { return this.occurence; }
            set { this.occurence = value; }
        }


        /// <summary>
        /// Gets the description of the item.
        /// </summary>
        /// <value>
        /// The description of the item.
        /// </value>
        override internal string Description
        {
            get { return "SAE_J1939 DTC"; }
        }
        #endregion

        #region Public methods


        /// <summary>
        /// Determines whether this instance is a duplicate of the specified item
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns></returns>
        override internal bool IsDuplicateOf(SAE_Item_Base newValue)
        {
            // A null item is never a duplicate.
            if (newValue == null)
            {
                return false;
            }
            // Identity is source address, DM type, SPN and FMI. Occurrence count and descriptions
            // are ignored, so a repeat with a new count still counts as a duplicate, and items
            // that are not DTCs never do.
            if (this.SourceAddress == newValue.SourceAddress)
            {
                if (newValue is SAE_Item_DTC)
                {
                    SAE_Item_DTC dtc = newValue as SAE_Item_DTC;

                    if (this.DM_Type == dtc.DM_Type)
                    {
                        if (this.SPN_Number == dtc.SPN_Number)
                        {
                            if (this.FMI == dtc.FMI)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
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
            // The base node already carries the DM type and the lamp status.
            XmlNode xmlNode = base.ToXmlNode(doc, isFullXml);
            XmlAttribute attribute = doc.CreateAttribute(XML_SPN_NUMBER);

            attribute.Value = SPN_Number.ToString();
            xmlNode.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(XML_FMI);
            attribute.Value = FMI.ToString();
            xmlNode.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(XML_OCC);
            attribute.Value = Occurence.ToString();
            xmlNode.Attributes.Append(attribute);
            // The SPN description is written only in full XML, and LoadFromXmlNode reads it back
            // only when isFullXml is also true. Both sides must use the same flag.
            if (isFullXml == true)
            {
                XmlNode descriptionNode = SpnDescription.TagXML_Create(doc, this.SPN_description);
                xmlNode.AppendChild(descriptionNode);
            }

            return xmlNode;
        }



        /// <summary>
        /// Loads the item from an XML node.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="isFullXml">The is full XML.</param>
        internal override void LoadFromXmlNode(XmlNode message, bool isFullXml)
        {
            base.LoadFromXmlNode(message, isFullXml);
            // Each attribute is optional. A missing or unparsable value leaves the current field
            // unchanged. For example, an FMI of 300 fails byte.TryParse and is ignored, and so is
            // a negative SPN or OCC.
            if (message.Attributes[XML_FMI] != null)
            {
                byte parsedFmi;
                if (byte.TryParse(message.Attributes[XML_FMI].Value, out parsedFmi) == true)
                {
                    this.FMI = parsedFmi;
                }
            }
            if (message.Attributes[XML_SPN_NUMBER] != null)
            {
                uint parsedSpn;
                if (uint.TryParse(message.Attributes[XML_SPN_NUMBER].Value, out parsedSpn) == true)
                {
                    this.SPN_Number = parsedSpn;
                }
            }
            if (message.Attributes[XML_OCC] != null)
            {
                uint parsedOccurrence;
                if (uint.TryParse(message.Attributes[XML_OCC].Value, out parsedOccurrence) == true)
                {
                    this.Occurence = parsedOccurrence;
                }
            }
            // Only SpnDescription children are read. If there are several, the last one wins; if
            // there are none, the current description is kept.
            if (isFullXml == true)
            {
                IEnumerator enumerator = message.ChildNodes.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        XmlNode child = (XmlNode)enumerator.Current;
                        if (child.LocalName == SpnDescription.TAG_NAME)
                        {
                            this.SPN_description = SpnDescription.TagXML_Read(child);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        #endregion


    }
}
