using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Zaltarix.SAE_J1939.SAE_Items;
using System.Xml;

namespace App.Grid
{
  /// <summary>
  /// Class used for storing individual parameter Values and information.
  /// </summary>
  class ParameterValue
  {
    #region Member

    private uint uPGN_Number;
    public uint PGN_Number
    {
      get { return uPGN_Number; }
      set { uPGN_Number = value; }
    }

    private uint uSPN_Number;
    public uint SPN_Number
    {
      get { return uSPN_Number; }
      set { uSPN_Number = value; }
    }

    private byte uSourceAddress;
    public byte SourceAddress
    {
      get { return uSourceAddress; }
      set { uSourceAddress = value; }
    }

    private Nullable<byte> uDestinationAddress;
    public Nullable<byte> DestinationAddress
    {
      get { return uDestinationAddress; }
      set { uDestinationAddress = value; }
    }

    private bool bIsActive;
    public bool IsActive
    {
      get { return bIsActive; }
      set { bIsActive = value; }
    }

    private double uValue;
    public double Value
    {
      get { return uValue; }
      set { uValue = value; }
    }

    private string uValue_String;
    public string Value_String
    {
      get { return uValue_String; }
      set { uValue_String = value; }
    }

    private UInt64 uLast_Tx_Time;
    public UInt64 LastTxTime
    {
      get { return uLast_Tx_Time; }
      set { uLast_Tx_Time = value; }
    }

    private UInt64 uLast_Rx_Time;
    public UInt64 LastRxTime
    {
      get { return uLast_Rx_Time; }
      set { uLast_Rx_Time = value; }
    }

    #endregion

    #region Constant
    /// <summary>
    /// name of xml node containing information of  PGN.
    /// </summary>
    private const string xmlPGN = "PGN_NUMBER";

    /// <summary>
    /// name of xml node containing information of SPN.
    /// </summary>
    private const string xmlSPN = "SPN_NUMBER";

    /// <summary>
    /// name of xml node containing information of Source Address.
    /// </summary>
    private const string xmlSA = "SA";

    /// <summary>
    /// name of xml node containing information of Destination Address.
    /// </summary>
    private const string xmlDA = "DA";

    /// <summary>
    /// name of xml node containing information value of parameter.
    /// </summary>
    private const string xmlValue = "VALUE";
    #endregion

    /// <summary>
    /// Element name given to nodes made by ToXml. FromXml reads only the attributes and does not
    /// check the node's name.
    /// </summary>
    public static string ElementName = "J1939Value";

    /// <summary>
    /// Method for parsing xml node and creating an instance of this class based on information stored in it.
    /// </summary>
    /// <param name="oNode"> Xml node containing information for class instance.</param>
    /// <returns>Instance of this class.</returns>
    public static ParameterValue FromXml(XmlNode oNode)
    {
      // Any attribute that is missing or does not parse keeps its default here: 0, or null for DA.
      // PGN and SPN are parsed as int and then cast to uint, so the text "-1" becomes 4294967295.
      int iTmp = 0;
      int SPN_Tmp = 0;
      byte SA_Tmp = 0;
      Nullable<byte> DA_Tmp = null;
      double Value_Tmp = 0;
      if(oNode.Attributes[xmlPGN] != null)
      {
        int.TryParse(oNode.Attributes[xmlPGN].Value, out iTmp);
      }
      if (oNode.Attributes[xmlSPN] != null)
      {
        int.TryParse(oNode.Attributes[xmlSPN].Value, out SPN_Tmp);
      }
      if (oNode.Attributes[xmlSA] != null)
      {
        byte.TryParse(oNode.Attributes[xmlSA].Value, out SA_Tmp);
      }
      if (oNode.Attributes[xmlDA] != null)
      {
        byte iTmpDA = 0;
        // The text "null" is matched case-insensitively and gives no DA. Any other text that fails
        // to parse gives DA 0, not null.
        if(oNode.Attributes[xmlDA].Value.ToLower()!="null")
        {
          byte.TryParse(oNode.Attributes[xmlDA].Value, out iTmpDA);
          DA_Tmp = iTmpDA;
        }
      }

      if (oNode.Attributes[xmlValue] != null)
      {
        SAE_Item_Base.ParseDouble(oNode.Attributes[xmlValue].Value, out Value_Tmp);
      }

      // IsActive stays false, both times stay 0 and Value_String stays null, so a value loaded
      // from XML always starts inactive.
      ParameterValue oValue = new ParameterValue();
      oValue.PGN_Number = (uint)iTmp;
      oValue.SPN_Number = (uint)SPN_Tmp;
      oValue.SourceAddress = SA_Tmp;
      oValue.DestinationAddress = DA_Tmp;
      oValue.Value = (double)Value_Tmp;

      return oValue;
    }

    /// <summary>
    /// This method creates standard xml node containing information about this class instance.
    /// </summary>
    /// <param name="oXmlDoc">XmlDocument, where this xml node will be appended.</param>
    /// <returns></returns>
    public XmlNode ToXml(XmlDocument oXmlDoc)
    {
      XmlNode oNode;
      // The node is only created in oXmlDoc, not attached to it. The caller must append the
      // returned node.
      oNode = oXmlDoc.CreateNode(XmlNodeType.Element, ElementName, null);
      XmlAttribute oAttribute;
      oAttribute = oXmlDoc.CreateAttribute(xmlPGN);
      oAttribute.Value = PGN_Number.ToString();
      oNode.Attributes.Append(oAttribute);
      oAttribute = oXmlDoc.CreateAttribute(xmlSPN);
      oAttribute.Value = SPN_Number.ToString();
      oNode.Attributes.Append(oAttribute);
      oAttribute = oXmlDoc.CreateAttribute(xmlSA);
      oAttribute.Value = SourceAddress.ToString();
      oNode.Attributes.Append(oAttribute);
      oAttribute = oXmlDoc.CreateAttribute(xmlDA);
      // A missing DA is written as the text "null", which FromXml and Parse both read back as no
      // DA.
      if (!DestinationAddress.HasValue)
      {
        oAttribute.Value = "null";
      }
      else
      {
        oAttribute.Value = this.DestinationAddress.ToString();
      }
      oNode.Attributes.Append(oAttribute);
      oAttribute = oXmlDoc.CreateAttribute(xmlValue);
      // Value is written with the current culture's ToString. IsActive, Value_String and both
      // times are never written.
      oAttribute.Value = this.Value.ToString();
      oNode.Attributes.Append(oAttribute);
      return oNode;
    }

    /// <summary>
    /// This method returns PGN, SPN, SA and DA of this class instance separated by semicolons.
    /// </summary>
    /// <returns> String containing information about this class instance.</returns>
    public override string ToString()
    {
      string s = "";
      // Value is left out, so Parse gets back only the addresses and numbers. Example: PGN 61444,
      // SPN 190, SA 0 and no DA give "61444;190;0;null".
      s = PGN_Number.ToString() + ";" + SPN_Number.ToString() + ";" + SourceAddress.ToString() + ";" ;

      if (!this.DestinationAddress.HasValue)
      {
        s += "null";
      }
      else
      {
        s += this.DestinationAddress.Value.ToString();
      }
      
      return s;
    }

    /// <summary>
    /// This method parses string and creates instance of this class based on information stored in string.
    /// </summary>
    /// <param name="sInput"> string, where information are stored</param>
    /// <returns>Instance of this class.</returns>
    public static ParameterValue Parse(string sInput)
    {
      string[] aInputs = sInput.Split(new char[] { ';' });
      // Exactly four fields are required. A trailing semicolon gives five parts and returns null.
      if (aInputs.Length != 4)
      {
        return null;
      }
      uint i_PGN = 0;
      uint i_SPN = 0;
      byte i_SA = 0;
      byte i_DA = 0;

      // Fields that do not parse become 0 without error.
      uint.TryParse(aInputs[0], out i_PGN);
      uint.TryParse(aInputs[1], out i_SPN);
      byte.TryParse(aInputs[2], out i_SA);
      ParameterValue oValue = new ParameterValue();
      oValue.PGN_Number = i_PGN;
      oValue.SPN_Number = i_SPN;
      oValue.SourceAddress = i_SA;
      if (aInputs[3].ToLower() == "null")
      {
        oValue.DestinationAddress = null;
      }
      else
      {
        byte.TryParse(aInputs[3], out i_DA);
        oValue.DestinationAddress = i_DA;
      }

      return oValue;
    }
  }

  /// <summary>
  /// Entries are keyed by PGN, SA and DA only. SPN is not part of the key, so two SPNs with the
  /// same PGN and addresses share one entry.
  /// </summary>
  class ParameterValueCollection
  {
    /// <summary>
    /// privates PGN list
    /// </summary>
    List<ParameterValue> _valuesList = new List<ParameterValue>();

    /// <summary>
    /// Indexer for getting J1939 value based on PGN, SA and DA.
    /// </summary>
    /// <param name="sPGN">PGN to find in buffer.</param>
    /// <param name="sSA">SA to find in buffer.</param>
    /// <param name="dDA">DA to find in buffer.</param>
    /// <returns> J1939 value what is corresponding to searched parameters.</returns>
    public ParameterValue this[uint sPGN, byte sSA, Nullable<byte> dDA]
    {
      get
      {
        // DA is compared as a nullable, so a null DA matches only entries with no DA. The search
        // is linear and returns the first match.
        return _valuesList.FirstOrDefault(sValue => sValue.PGN_Number == sPGN && sValue.SourceAddress == sSA && sValue.DestinationAddress == dDA);
      }
    }

    /// <summary>
    /// Method for getting J1939 value from buffer, appending a new one when it is not there yet.
    /// </summary>
    /// <param name="sPGN">PGN number of new received J1939 value.</param>
    /// <param name="sSPN">SPN number of new received J1939 value.</param>
    /// <param name="sSA">SA address of new received J1939 value.</param>
    /// <param name="dDA">DA address for wich was this value dedicated.</param>
    /// <param name="bActive">Variable saying if this value is active, or was read from Xml file.</param>
    /// <returns></returns>
    public ParameterValue GetOrAdd(uint sPGN, uint sSPN, byte sSA, Nullable<byte> dDA, bool bActive)
    {
      // An existing entry is returned unchanged. sSPN and bActive apply only when a new entry is
      // made.
      ParameterValue newValue = this[sPGN, sSA, dDA];
      if (newValue == null)
      {
        newValue = new ParameterValue() { PGN_Number = sPGN, SPN_Number = sSPN, SourceAddress = sSA, DestinationAddress = dDA, IsActive = bActive };
        _valuesList.Add(newValue);
        return newValue;
      }

      return newValue;
    }

    public void AddOrUpdate(ParameterValue oValue)
    {
      ParameterValue newValue = this[oValue.PGN_Number, oValue.SourceAddress, oValue.DestinationAddress];
      if (newValue == null)
      {
        // The passed instance itself is stored, so later changes to oValue show up in the
        // collection.
        _valuesList.Add(oValue);
        return;
      }

      // Only Value is copied onto an existing entry. Its SPN, IsActive and times are kept.
      newValue.Value = oValue.Value;
    }
  }
}
