/*
 * Spn holds one parameter's number, description, bit layout, slot and the PGNs it belongs to, and
 * converts it to and from XmlDocument nodes by hand. WriteToXml appends one element carrying five
 * attributes, a properties child and a list of parent PGN numbers. ReadFromXml reverses this and
 * resolves the slot and PGN references against lists supplied by the caller, linking each matched
 * PGN and the new Spn to each other. Clone builds a partly independent copy, and RaiseChanged
 * forwards the stored event args to any subscribers of Changed.
 */
using LogicNP.CryptoLicensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;

namespace App.Grid
{
    /// <summary name="Suspect Parameter Number">
    /// Represents a SPN as defined by the J1939 spec. 
    /// Each SPN has a unique number, name, description and unit. 
    /// Each SPN also has a link to a J1708 slot.
    /// </summary>
    internal class Spn
    {
        /// <summary name="Changed">
        /// Is triggered when the SPN needs to be updated.
        /// </summary>
        public event ControlEventHandler Changed;

        private ControlEventArgs m_ChangedArgs;

        public Spn()
        {
            // Every new instance starts with a properties object; ReadFromXml replaces it only
            // when a properties child element is present.
            PropertiesSPN = new SpnProperties();
        }

        #region XML_WriteRead_Const

        /// <summary>
        /// The XML element and attribute names come from member names through nameof, so renaming
        /// any of those members changes the names written, and files written before the rename
        /// would no longer be matched on read.
        /// </summary>
        static string m_refSPN = (nameof(Description));
        static string m_refSPNitem_name = (nameof(SpnDescription.SPN_Name));
        static string m_refSPNitem_desc = (nameof(SpnDescription.SPN_Desc));
        static string m_refSPNitem_unit = (nameof(SpnDescription.SPN_Unit));
        static string m_refSPNitem_number = (nameof(SPN_Number));
        static string m_refSPNitem_slot = (nameof(SlotInfo));
        static string m_Properties = (nameof(SpnProperties));
        static string m_refPGN = (nameof(PgnDefinition));
        static string refPGNlist = (nameof(ParentPGNs));
        static string ref_PGN_item = (nameof(PgnDefinition));
        #endregion

        #region Properties

        private SpnDescription m_Description = null;
        public SpnDescription Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }
        [XmlAttribute()]
        public UInt32 SPN_Number
        {
            get;
            set;
        }

		/// <summary>
		/// The parent list is left out of XmlSerializer output; WriteToXml stores only each
		/// parent's PGN_Number, and ReadFromXml rebuilds the references from those numbers.
		/// </summary>
		[XmlIgnore]
        public List<PgnDefinition> ParentPGNs
        {
            get;
            set;
        } = new List<PgnDefinition>();

        public SlotInfo Slot
        {
            get;
            set;
        }

        public SpnProperties PropertiesSPN { get; set; }

        [XmlIgnore]
        public bool SaveToPGN { get; set; }

        [XmlIgnore]
        public ParameterValueCollection ValuesFrom_SA_DA { get; set; } = new ParameterValueCollection();

        #endregion

        #region Is_XXX
        /// <summary name="IsSpn2551">
        /// Is spn 2551.
        /// </summary>
        public bool IsSpn2551
        {
            get
            {
                return SPN_Number == 2551;
            }
        }
        #endregion


		public void RaiseChanged()
        {
			// The null-conditional invoke does nothing when no handler is attached.
			Changed?.Invoke(m_ChangedArgs);
        }

        #region XML_WriteRead

        /// <summary name="WriteToXml">
        /// Writes an SPN to an XML file.
        /// </summary>
        /// <param name="refNode">Reference XML node object</param>
        /// <param name="srcSPN">SPN object to write to the file</param>
        public static void WriteToXml(XmlNode refNode, Spn srcSPN)
        {
            XmlAttribute tmpAttr;
            XmlDocument tmpDoc = refNode.OwnerDocument;

            //
            // write SPN node - 1 element with 5 attributes
            //

            var tmpSPNstr = m_refSPN;
            // The suffix is one-based on the current child count: if refNode already has two
            // children, the new element is named Description_3. ChildNodes counts every child
            // node, not only SPN elements.
            var tmpCounterstr = "" + (refNode.ChildNodes.Count + 1);
            var tmpSPN3rowstr = tmpSPNstr + "_" + tmpCounterstr;
            var tmpSPN = tmpDoc.CreateNode(XmlNodeType.Element, tmpSPN3rowstr, null);

            tmpAttr = tmpDoc.CreateAttribute(m_refSPNitem_name);
            // The null-conditional lets an Spn without a Description be written without throwing.
            tmpAttr.Value = srcSPN.Description?.SPN_Name;
            tmpSPN.Attributes.Append(tmpAttr);

            tmpAttr = tmpDoc.CreateAttribute(m_refSPNitem_desc);
            tmpAttr.Value = srcSPN.Description?.SPN_Desc;
            tmpSPN.Attributes.Append(tmpAttr);
			
			tmpAttr = tmpDoc.CreateAttribute(m_refSPNitem_unit);
            tmpAttr.Value = srcSPN.Description?.SPN_Unit;
            tmpSPN.Attributes.Append(tmpAttr);

            tmpAttr = tmpDoc.CreateAttribute(m_refSPNitem_number);
            tmpAttr.Value = "" + srcSPN.SPN_Number;
            tmpSPN.Attributes.Append(tmpAttr);

            tmpAttr = tmpDoc.CreateAttribute(m_refSPNitem_slot);
            // The slot is stored by its ID_str and written as an empty string when there is no
            // slot; ReadFromXml looks it up again by this text.
            tmpAttr.Value = (srcSPN.Slot?.ID_str ?? "");
            tmpSPN.Attributes.Append(tmpAttr);

            var tmpPropNode = tmpDoc.CreateNode(XmlNodeType.Element, m_Properties, null);
            tmpSPN.AppendChild(tmpPropNode);
            // The properties are written into their own child element named after SpnProperties.
            SpnProperties.TagXML_Create(tmpPropNode, srcSPN.PropertiesSPN);

            var tmpPGNlistNode = tmpDoc.CreateNode(XmlNodeType.Element, refPGNlist, null);
            tmpSPN.AppendChild(tmpPGNlistNode);

            for (int i = 0; i < srcSPN.ParentPGNs.Count; i++)
            {
                // PGN items are numbered from zero (PgnDefinition_0, PgnDefinition_1, ...), unlike
                // the one-based SPN counter; the reader ignores the suffix by matching with
                // Contains.
                var tmpPGNnode = tmpDoc.CreateNode(XmlNodeType.Element, ref_PGN_item + "_" + i, null);
                tmpPGNlistNode.AppendChild(tmpPGNnode);

                tmpAttr = tmpDoc.CreateAttribute(m_refPGN);
                tmpAttr.Value = "" + srcSPN.ParentPGNs[i].PGN_Number;
                tmpPGNnode.Attributes.Append(tmpAttr);
            }

            // The element is attached to refNode only after it is complete, so the counter for the
            // next call counts this element too.
            refNode.AppendChild(tmpSPN);
        }
        /// <summary name="ReadFromXml">
        /// Reads an SPN from an XML file.
        /// </summary>
        /// <param name="srcNode">SPN node object XML get content from.</param>
        /// <param name="pgnList">Known PGNs the SPN is linked to.</param>
        /// <param name="slotList">Known slots the SPN is linked to.</param>
        /// <returns>An SPN object</returns>
        public static Spn ReadFromXml(XmlNode srcNode, List<PgnDefinition> pgnList, List<SlotInfo> slotList)
        {
            var tmpName = "";
            var tmpDesc = "";
            var tmpUnit = "";
            int tmpNumber = 0;
            var tmpSlot = "";

            // Attributes that are missing read as empty strings rather than null.
            tmpName = srcNode.Attributes[m_refSPNitem_name]?.Value ?? "";

            tmpDesc = srcNode.Attributes[m_refSPNitem_desc]?.Value ?? "";

            tmpUnit = srcNode.Attributes[m_refSPNitem_unit]?.Value ?? "";

            tmpSlot = srcNode.Attributes[m_refSPNitem_slot]?.Value ?? "";

            // A missing or unparsable number leaves tmpNumber at 0, which becomes SPN number 0.
            if (srcNode.Attributes[m_refSPNitem_number] != null)
                int.TryParse(srcNode.Attributes[m_refSPNitem_number].Value, out tmpNumber);

            var tmpNewSPN = new Spn()
            {
                 SPN_Number = (uint)tmpNumber,
                 Description = new SpnDescription()
                 {
                     SPN_Name = tmpName,
                     SPN_Desc = tmpDesc,
                     SPN_Unit = tmpUnit
                 }
            };


            // The first slot whose ID_str matches wins; if none matches, Slot stays null.
            for (int i = 0; i < slotList.Count; i++)
            {
                if (slotList[i].ID_str == tmpSlot)
                {
                    tmpNewSPN.Slot = slotList[i];
                    break;
                }
            }

            foreach (XmlNode tmpChildNode in srcNode.ChildNodes)
            {
                // Children are told apart by LocalName; any child other than the properties and
                // PGN list elements is skipped.
                if (tmpChildNode.LocalName == m_Properties)
                {
                    tmpNewSPN.PropertiesSPN = SpnProperties.FromXML(tmpChildNode);
                }
                else if (tmpChildNode.LocalName == refPGNlist)
                {
                    foreach(XmlNode tmpChildNode2 in tmpChildNode.ChildNodes)
                    {
                        // Contains is used because each item name carries an index suffix, for
                        // example PgnDefinition_2.
                        if (tmpChildNode2.LocalName.Contains(ref_PGN_item))
                        {
                            var tmpPGN_Number = 0;

                            if (tmpChildNode2.Attributes[m_refPGN] != null)
                                int.TryParse(tmpChildNode2.Attributes[m_refPGN].Value, out tmpPGN_Number);

                            // The first PGN with a matching number is linked in both directions,
                            // adding the PGN to this Spn's ParentPGNs and this Spn to that PGN's
                            // SPNs. A number with no matching PGN is dropped, and an item repeated
                            // in the XML is linked again.
                            for (int i = 0; i < pgnList.Count; i++)
                            {
                                if ((int)pgnList[i].PGN_Number == tmpPGN_Number)
                                {
                                    tmpNewSPN.ParentPGNs.Add(pgnList[i]);
                                    pgnList[i].SPNs.Add(tmpNewSPN);
                                    break;

                                }
                            }


                        }
                    }
                }
            }
            return tmpNewSPN;
        }
        #endregion
        /// <summary>
        /// The copy gets new properties and slot objects with only the listed fields copied, while
        /// Description is shared by reference. ParentPGNs and ValuesFrom_SA_DA start as new empty
        /// collections, SaveToPGN is false, and no Changed handlers are carried over.
        /// </summary>
        internal Spn Clone() 
        {
            return new Spn()
            {
                SPN_Number = SPN_Number,
                PropertiesSPN = new SpnProperties() 
                { 
                    StartPosBit = PropertiesSPN.StartPosBit,
                    StartPosByte = PropertiesSPN.StartPosByte,
                    Length = PropertiesSPN.Length
                },
                Slot = new SlotInfo() 
                {
                    Scaling = Slot.Scaling,
                    ID_str = Slot.ID_str,
                    ID = Slot.ID,
                    ProprietaryIsASCII = Slot.ProprietaryIsASCII,
                    Bit_Length = Slot.Bit_Length,
                    Name = Slot.Name,
                    Offset = Slot.Offset,
                    RangeFrom = Slot.RangeFrom,
                    RangeTo = Slot.RangeTo
                },
                Description = Description
            };
        }


    }
}
