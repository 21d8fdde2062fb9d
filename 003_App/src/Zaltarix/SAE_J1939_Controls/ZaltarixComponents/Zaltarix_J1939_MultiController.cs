using App.Grid;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    /// <summary>
    /// Simulated ECUs, one per source address, each a Zaltarix_J1939_Controller of its own (same
    /// licence gate, clock and core). Settings given here go to every ECU, also to those added
    /// later; frames sent by any ECU come out of Tx_Message.
    /// </summary>
    public class Zaltarix_J1939_MultiController : Component
    {
        /// <summary>
        /// The control and data type the SPN transmitter control writes its items with.
        /// </summary>
        internal const string SPN_ControlType = "Zaltarix_SPN_Transmitter";
        internal const string SPN_DataType = SAE_Item_SPN_Full.ItemTypeName;

        /// <summary>
        /// The control and data type the DM transmitter control writes its items with.
        /// </summary>
        internal const string DM_ControlType = "Zaltarix_DM_Transmitter";
        internal const string DM_DataType = SAE_Item_DTC.DtcItemKindName;

        internal readonly Dictionary<byte, Zaltarix_J1939_Controller> controllers = new Dictionary<byte, Zaltarix_J1939_Controller>();
        private IContainer components;
        private bool resetTimer;
        private XmlNode proprietaryXmlData;
        private XmlNode undocumentedXmlData;

        public Zaltarix_J1939_MultiController()
        {
            this.components = new Container();
        }

        public Zaltarix_J1939_MultiController(IContainer container)
        {
            container.Add(this);
            this.components = new Container();
        }

        [Category("Zaltarix")]
        public event CAN_MessageEventHandler Tx_Message;

        /// <summary>
        /// An ECU switched its SPN (source type 1) or DM (source type 2) sending on or off.
        /// </summary>
        [Category("Zaltarix")]
        public event TransmittModeChangesEventHandler TransmittModeChanges;

        public bool ResetTimer
        {
            get
            {
                return this.resetTimer;
            }
            set
            {
                this.resetTimer = value;
                foreach (Zaltarix_J1939_Controller controller in this.controllers.Values)
                {
                    controller.ResetTimer = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XmlNode ProprietaryXmlData
        {
            get
            {
                return this.proprietaryXmlData;
            }
            set
            {
                this.proprietaryXmlData = value;
                foreach (Zaltarix_J1939_Controller controller in this.controllers.Values)
                {
                    controller.ProprietaryXmlData = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XmlNode UndocumentedXmlData
        {
            get
            {
                return this.undocumentedXmlData;
            }
            set
            {
                this.undocumentedXmlData = value;
                foreach (Zaltarix_J1939_Controller controller in this.controllers.Values)
                {
                    controller.UndocumentedXmlData = value;
                }
            }
        }

        /// <summary>
        /// Adds the ECU of source address sa, unless there is one.
        /// </summary>
        public void Add_SA(byte sa)
        {
            if (this.controllers.ContainsKey(sa))
            {
                return;
            }
            Zaltarix_J1939_Controller controller = new Zaltarix_J1939_Controller(this.components);
            controller.ControlSourceAddress = sa;
            controller.ResetTimer = this.resetTimer;
            if (this.proprietaryXmlData != null)
            {
                controller.ProprietaryXmlData = this.proprietaryXmlData;
            }
            if (this.undocumentedXmlData != null)
            {
                controller.UndocumentedXmlData = this.undocumentedXmlData;
            }
            controller.Tx_Message += this.OnTxMessage;
            controller.Get_SPN_Transmitter().SPN_TransmittModeChanged += this.OnTransmittModeChanged;
            controller.Get_DM_Transmitter().DM_TransmittModeChanged += this.OnTransmittModeChanged;
            this.controllers.Add(sa, controller);
        }

        /// <summary>
        /// Removes the ECU of source address sa, if there is one; it sends nothing more.
        /// </summary>
        public void Remove_SA(byte sa)
        {
            Zaltarix_J1939_Controller controller;
            if (this.controllers.TryGetValue(sa, out controller))
            {
                controller.Tx_Message -= this.OnTxMessage;
                controller.timestampTimer.Dispose();
                controller.Dispose();
                this.controllers.Remove(sa);
            }
        }

        /// <summary>
        /// Moves the ECU of source address from, the same object, to the address to; where to has an
        /// ECU already, the one at from is removed. Its items keep their address until loaded again.
        /// </summary>
        public void Move_SA(byte from, byte to)
        {
            Zaltarix_J1939_Controller controller;
            if (!this.controllers.ContainsKey(to) && this.controllers.TryGetValue(from, out controller))
            {
                this.controllers.Remove(from);
                controller.ControlSourceAddress = to;
                this.controllers.Add(to, controller);
            }
            this.Remove_SA(from);
        }

        /// <summary>
        /// Removes every ECU.
        /// </summary>
        public void Clear()
        {
            foreach (byte sa in new List<byte>(this.controllers.Keys))
            {
                this.Remove_SA(sa);
            }
        }

        /// <summary>
        /// A received frame goes to every ECU.
        /// </summary>
        public void ManagePacketCAN(uint id, byte[] data, long timeStamp)
        {
            foreach (Zaltarix_J1939_Controller controller in this.controllers.Values)
            {
                controller.ManagePacketCAN(id, data, timeStamp);
            }
        }

        /// <summary>
        /// The SPN transmitter (an Ecu) of source address sa; null for an unknown address.
        /// </summary>
        public I_SPN_Transmitter Get_SPN_Transmitter(byte sa)
        {
            Zaltarix_J1939_Controller controller;
            return this.controllers.TryGetValue(sa, out controller) ? controller.Get_SPN_Transmitter() : null;
        }

        /// <summary>
        /// The DM transmitter of source address sa; null for an unknown address.
        /// </summary>
        public I_DM_Transmitter Get_DM_Transmitter(byte sa)
        {
            Zaltarix_J1939_Controller controller;
            return this.controllers.TryGetValue(sa, out controller) ? controller.Get_DM_Transmitter() : null;
        }

        /// <summary>
        /// The SPNs sent by source address sa; null for an unknown address.
        /// </summary>
        public SAE_Items_SPN_Collection Get_SPN_data(byte sa)
        {
            return this.Get_SPN_Transmitter(sa)?.SPN_Collection_Out;
        }

        public void SetTransmittMode_SPN(byte sa, bool mode)
        {
            this.Get_SPN_Transmitter(sa)?.SetTransmitMode(mode);
        }

        public void SetTransmittMode_DM(byte sa, bool mode)
        {
            this.Get_DM_Transmitter(sa)?.SetTransmitMode(mode);
        }

        /// <summary>
        /// Selects (or deselects) every SPN of source address sa for sending.
        /// </summary>
        public void All_SPN_Selection(byte sa, bool selected)
        {
            (this.Get_SPN_Transmitter(sa) as Ecu)?.SelectItems(selected);
        }

        /// <summary>
        /// Activates (or deactivates) every DTC of source address sa.
        /// </summary>
        public void All_DTC_Selection(byte sa, bool selected)
        {
            I_DM_Transmitter transmitter = this.Get_DM_Transmitter(sa);
            if (transmitter == null)
            {
                return;
            }
            for (int i = 0; i < transmitter.DTC_Collection_Out.Count; i++)
            {
                transmitter.DTC_Collection_Out[i].IsActive = selected;
            }
        }

        /// <summary>
        /// Replaces the SPNs of source address sa with those saved by the SPN transmitter control
        /// under node; each is sent from sa.
        /// </summary>
        public void TransmittedItemsFrom_XML_SPN(byte sa, XmlNode node)
        {
            Ecu ecu = this.Get_SPN_Transmitter(sa) as Ecu;
            if (ecu == null)
            {
                return;
            }
            SAE_Items_SPN_Collection items = new SAE_Items_SPN_Collection();
            if (items.FromXML(SPN_ControlType, SPN_DataType, node, false) != LoadResultEnum.OK)
            {
                return;
            }
            ecu.Clear_SPNs_Out();
            for (int i = 0; i < items.Count; i++)
            {
                SAE_Item_SPN_Full item = items[i] as SAE_Item_SPN_Full;
                if (item != null)
                {
                    item.SourceAddress = sa;
                    ecu.Add_SPN_Out(item);
                }
            }
        }

        /// <summary>
        /// As TransmittedItemsFrom_XML_SPN, from XML text; null or "" changes nothing.
        /// </summary>
        public void TransmittedItemsFromString_XML_SPN(byte sa, string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                this.TransmittedItemsFrom_XML_SPN(sa, Parse(xml));
            }
        }

        /// <summary>
        /// Replaces the DTCs (and zero-fault messages) of source address sa with those saved by
        /// the DM transmitter control; each is sent from sa. Null or "" changes nothing.
        /// </summary>
        public void TransmittedItemsFromString_XML_DM(byte sa, string xml)
        {
            I_DM_Transmitter transmitter = this.Get_DM_Transmitter(sa);
            if (transmitter == null || string.IsNullOrEmpty(xml))
            {
                return;
            }
            SAE_Items_DM_Collection items = new SAE_Items_DM_Collection();
            if (items.FromXML(DM_ControlType, DM_DataType, Parse(xml), false) != LoadResultEnum.OK)
            {
                return;
            }
            transmitter.DTC_Collection_Out.ClearItems();
            transmitter.DM_Collection_Out.ClearItems();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SourceAddress = sa;
                if (items[i] is SAE_Item_DTC)
                {
                    transmitter.Add_DTC_Out((SAE_Item_DTC)items[i]);
                }
                else
                {
                    transmitter.DM_Collection_Out.AddItem(items[i]);
                }
            }
        }

        /// <summary>
        /// The address claim of the ECU sa, sent to da.
        /// </summary>
        public void SendAddressClaimed(byte sa, byte da)
        {
            Zaltarix_J1939_Controller controller;
            if (this.controllers.TryGetValue(sa, out controller))
            {
                controller.SendAddressClaimed(da);
            }
        }

        /// <summary>
        /// Gives the ECU sa the NAME saved as XML (J1939_NetworkMember.ToXML_string); its address
        /// claims carry it.
        /// </summary>
        public void Set_NAME(byte sa, string xml)
        {
            Zaltarix_J1939_Controller controller;
            if (this.controllers.TryGetValue(sa, out controller))
            {
                controller.NAME.FromXML_string(xml);
            }
        }

        private static XmlNode Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private void OnTxMessage(CAN_MessageEventArgs e)
        {
            this.Tx_Message?.Invoke(e);
        }

        private void OnTransmittModeChanged(TransmittModeChangesEventArgs e)
        {
            this.TransmittModeChanges?.Invoke(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Clear();
                this.components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
