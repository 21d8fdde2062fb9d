using App.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    /// <summary>
    /// The J1939 node behind Zaltarix_J1939_Controller. It owns the definition database and the
    /// engines (transport, SPN listener, transmitter, DM, network management, tracer, player,
    /// memory access), queues received frames and routes them in PollReceive, hands its clock and
    /// source address to the engines, and raises every frame they send as Tx_Message.
    /// </summary>
    internal class J1939Core
    {
        private const string ManufacturersResource = "Zaltarix.SAE_J1939.SAE_Declaration.Manufacturers.xml";

        private static List<Manufacturer> manufacturers;

        /// <summary>
        /// Routing, the clock hand-on and the periodic work run under this lock: the clock ticks on
        /// a pool thread, routing on the UI or receive thread.
        /// </summary>
        private readonly object sync = new object();
        private readonly PgnFilter filter;
        private readonly TransportProtocolProcessor tpProcessor;
        private readonly SpnMonitor spnMonitor;
        private readonly Ecu ecu;
        private readonly DmMonitor dmMonitor;
        private readonly DmTransmitter dmTransmitter;
        private readonly TraceRecorder tracer;
        private readonly TracePlayer player;
        private readonly MemoryAccessTool maTool;
        private readonly MemoryAccessDevice maDevice;
        private readonly NetworkManagementImpl networkManagement;
        private readonly EventArgsQueue<CAN_MessageEventArgs> receiveQueue = new EventArgsQueue<CAN_MessageEventArgs>(1000);
        private readonly CanMessageQueue sendQueue = new CanMessageQueue() { Queue = new EventArgsQueue<CAN_MessageEventArgs>(1000) };
        /// <summary>
        /// Messages reassembled by the transport processor, routed with the next received frames.
        /// </summary>
        private readonly Queue<SAE_Item_Data_Base> assembledQueue = new Queue<SAE_Item_Data_Base>();
        private byte controlSourceAddress = 254;
        private ulong timeStamp;
        private bool tracerMode;
        private Thread threadTx;
        private Thread threadRx;

        public J1939Core()
        {
            this.filter = PgnFilter.LoadDefinitions();
            this.tpProcessor = new TransportProtocolProcessor(this.filter);
            this.ecu = new Ecu(this.filter, null, this.tpProcessor);
            this.ecu.SetDefaultPgnSource(new DefaultPgnSource());
            this.spnMonitor = new SpnMonitor(this.filter, this.tpProcessor);
            this.dmMonitor = new DmMonitor(this.spnMonitor);
            this.dmTransmitter = new DmTransmitter(this.ecu, this.tpProcessor);
            this.tracer = new TraceRecorder(this.filter);
            this.player = new TracePlayer(this.filter, this.Send);
            this.maTool = new MemoryAccessTool(this.ecu, this.filter);
            this.maDevice = new MemoryAccessDevice(this.ecu, this.filter);
            this.networkManagement = new NetworkManagementImpl(this.ecu, this.spnMonitor);

            this.ecu.CanMessageSent += this.RaiseTxMessage;
            this.tpProcessor.CanMessage += this.RaiseTxMessage;
            this.spnMonitor.CanMessage += this.RaiseTxMessage;
            this.spnMonitor.TransportDataReceived += this.OnTransportDataReceived;
        }

        public event CAN_MessageEventHandler Tx_Message;

        /// <summary>
        /// The definition database (shipped, undocumented and proprietary definitions); the tracer
        /// control looks its PGNs up here.
        /// </summary>
        internal PgnFilter PgnDatabase
        {
            get { return this.filter; }
        }

        /// <summary>
        /// This node's address (254 until set): the engines send from it and answer what is sent to
        /// it.
        /// </summary>
        public byte ControlSourceAddress
        {
            get { return this.controlSourceAddress; }
            set
            {
                lock (this.sync)
                {
                    this.controlSourceAddress = value;
                    this.tpProcessor.SetSourceAddress(value);
                    this.spnMonitor.SetSourceAddress(value);
                    this.ecu.SetSourceAddress(value);
                }
            }
        }

        /// <summary>
        /// The clock in ms. Setting it is the engines' tick: SPN values are packed and due PGNs
        /// sent, transport sessions run, the listener's clock and the player move on.
        /// </summary>
        public ulong TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                lock (this.sync)
                {
                    this.timeStamp = value;
                    this.ecu.PackSpnValues();
                    this.ecu.CurrentTime = value;
                    this.tpProcessor.CurrentTime = value;
                    this.spnMonitor.TimerClock = value;
                    this.player.CurrentTime = value;
                }
            }
        }

        /// <summary>
        /// On the tracer's controller: frames are recorded, not decoded, and transport sessions are
        /// only followed.
        /// </summary>
        public bool TracerMode
        {
            get { return this.tracerMode; }
            set
            {
                this.tracerMode = value;
                this.tpProcessor.TP_ControlMode = value ? J1939_TP_CM_ControlModeEnum.TransportProtocol_Monitor : J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX;
            }
        }

        /// <summary>
        /// Run flag of the send thread.
        /// </summary>
        public bool Thread_TX { get; set; }

        /// <summary>
        /// Run flag of the receive thread.
        /// </summary>
        public bool Thread_RX { get; set; }

        /// <summary>
        /// The J1939 manufacturers, read once from the shipped list; empty, never null, when it
        /// cannot be read.
        /// </summary>
        public List<Manufacturer> Manufacturers
        {
            get
            {
                if (J1939Core.manufacturers == null)
                {
                    J1939Core.manufacturers = J1939Core.LoadManufacturers();
                }
                return J1939Core.manufacturers;
            }
        }

        private static List<Manufacturer> LoadManufacturers()
        {
            List<Manufacturer> list = new List<Manufacturer>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (Stream stream = typeof(J1939Core).Assembly.GetManifestResourceStream(ManufacturersResource))
                {
                    doc.Load(stream);
                }
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    uint code;
                    if (node.NodeType == XmlNodeType.Element && uint.TryParse(node.Attributes["CODE"]?.Value, out code))
                    {
                        list.Add(new Manufacturer() { Code = code, Name = node.Attributes["NAME"]?.Value ?? "" });
                    }
                }
            }
            catch (Exception)
            {
                list.Clear();
            }
            return list;
        }

        public Manufacturer FindManufacturer(uint code)
        {
            return this.Manufacturers.FirstOrDefault(m => m.HasCode(code));
        }

        #region Roles

        public SpnMonitor Get_SPN_Listener()
        {
            return this.spnMonitor;
        }

        public Ecu Get_SPN_Transmitter()
        {
            return this.ecu;
        }

        public Ecu Get_PGN_Transmitter()
        {
            return this.ecu;
        }

        public DmMonitor Get_DM_Listener()
        {
            return this.dmMonitor;
        }

        public DmTransmitter Get_DM_Transmitter()
        {
            return this.dmTransmitter;
        }

        public TraceRecorder Get_PGN_Tracer()
        {
            return this.tracer;
        }

        public TracePlayer Get_PGN_Player()
        {
            return this.player;
        }

        /// <summary>
        /// The transport processor, switched to the caller's control mode.
        /// </summary>
        public TransportProtocolProcessor Get_TP_Processor(J1939_TP_CM_ControlModeEnum type)
        {
            this.tpProcessor.TP_ControlMode = type;
            return this.tpProcessor;
        }

        public MemoryAccessTool Get_MA_Tool()
        {
            return this.maTool;
        }

        public MemoryAccessDevice Get_MA_Device()
        {
            return this.maDevice;
        }

        public NetworkManagementImpl GetNetworkManagement()
        {
            return this.networkManagement;
        }

        #endregion

        #region Definitions

        /// <summary>
        /// Proprietary definitions from their XML text; null or "" removes them. Malformed XML
        /// throws.
        /// </summary>
        public void UpdateProp_SPN(string xml)
        {
            this.SetProprietary(ProprietaryDataList.FromXmlString(xml));
        }

        /// <summary>
        /// Proprietary definitions from the workspace section holding the list, or from the list
        /// element itself; null removes them.
        /// </summary>
        public void UpdateProp_SPN(XmlNode node)
        {
            XmlNode list = node;
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && child.LocalName == StringTable.GetString(7458))
                    {
                        list = child;
                        break;
                    }
                }
            }
            this.SetProprietary(ProprietaryDataList.FromXmlNode(list));
        }

        private void SetProprietary(ProprietaryDataList list)
        {
            lock (this.sync)
            {
                this.filter.Proprietary = list;
                this.ecu.SetPgnFactory(list);
            }
        }

        /// <summary>
        /// Undocumented definitions, for every sender, from their XML text; null or "" removes them.
        /// </summary>
        public void UpdateProp_UndocumentedSPN(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                this.UpdateProp_UndocumentedSPN((XmlNode)null);
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            this.UpdateProp_UndocumentedSPN(doc.DocumentElement);
        }

        /// <summary>
        /// Undocumented definitions from the section holding them; null removes them.
        /// </summary>
        public void UpdateProp_UndocumentedSPN(XmlNode node)
        {
            lock (this.sync)
            {
                this.filter.SetUndocumented(PgnFilter.FromXmlNode(node));
            }
        }

        /// <summary>
        /// Name and unit of the SPN; left empty for an unknown number.
        /// </summary>
        public void Get_SPN_Description(SPN_DescriptionEventArgs e)
        {
            SpnDescription description = this.GetSpnEntry(e.SPN_Number, 0, false)?.Description;
            if (description != null)
            {
                e.SPN_Name = description.SPN_Name ?? "";
                e.SPN_Unit = description.SPN_Unit ?? "";
            }
        }

        /// <summary>
        /// Label of the PGN; left empty for an unknown number.
        /// </summary>
        public void Get_PGN_Description(PGN_DescriptionEventArgs e)
        {
            PgnDescription description = this.GetPgnEntry(e.PGN_Number, 0, false)?.Description;
            if (description != null)
            {
                e.PGN_Label = description.PGN_Label ?? "";
            }
        }

        internal PgnInfo GetPgnInfo(uint pgn)
        {
            PgnDefinition definition = this.GetPgnEntry(pgn, 0, false);
            return definition == null ? null : new PgnInfo() { Definition = definition };
        }

        /// <summary>
        /// The description of the first PGN the SPN is carried in.
        /// </summary>
        internal PgnDescription GetSpnInfo(uint spn)
        {
            return this.GetSpnEntry(spn, 0, false)?.ParentPGNs.FirstOrDefault()?.Description;
        }

        /// <summary>
        /// The PGN's definition: shipped or undocumented, else proprietary for sourceAddress (any
        /// address unless exact).
        /// </summary>
        internal PgnDefinition GetPgnEntry(uint pgn, byte sourceAddress, bool exact)
        {
            return this.filter.GetPgn(pgn) ?? this.filter.Proprietary?.FindPgn(pgn, sourceAddress, !exact);
        }

        internal Spn GetSpnEntry(uint spn, byte sourceAddress, bool exact)
        {
            return this.filter.FindSpn(spn) ?? this.filter.Proprietary?.FindSpn(spn, sourceAddress, !exact);
        }

        #endregion

        #region Receive

        /// <summary>
        /// Queues a received frame; PollReceive handles it. Adapters call this from their threads.
        /// </summary>
        public void ManagePacketCAN(uint id, byte[] data, long timeStamp)
        {
            this.receiveQueue.Enqueue(new CAN_MessageEventArgs() { ID = id, Data = data, TimeStamp = timeStamp });
        }

        /// <summary>
        /// Routes every queued frame, then every message reassembled since the last call.
        /// </summary>
        public void PollReceive()
        {
            lock (this.sync)
            {
                while (!this.receiveQueue.IsEmpty)
                {
                    CAN_MessageEventArgs e = this.receiveQueue.Dequeue();
                    if (e == null)
                    {
                        break;
                    }
                    this.Route(e.ID, e.Data, e.TimeStamp);
                }
                while (this.assembledQueue.Count > 0)
                {
                    SAE_Item_Data_Base item = this.assembledQueue.Dequeue();
                    if (this.TracerMode)
                    {
                        this.tracer.Record(0, item.PGN_Number, item.SourceAddress, item.DestinationAddress, item.Data, (long)this.timeStamp, true);
                    }
                    else
                    {
                        this.Handle(item.PGN_Number, item.SourceAddress, item.DestinationAddress, item.Data, (long)this.timeStamp);
                    }
                }
            }
        }

        /// <summary>
        /// Splits the 29-bit id: SA in bits 0-7; below PF 240 the PS byte is the destination,
        /// from 240 on it belongs to the PGN. TP frames go to the transport processor; in tracer
        /// mode every frame is recorded and nothing else is decoded.
        /// </summary>
        private void Route(uint id, byte[] data, long timeStamp)
        {
            byte sa = (byte)id;
            byte pf = (byte)(id >> 16);
            byte? da = pf < 240 ? (byte)(id >> 8) : (byte?)null;
            uint pgn = id >> 8 & 0x3FF00;
            if (pf >= 240)
            {
                pgn |= id >> 8 & 0xFF;
            }
            if (this.TracerMode)
            {
                this.tracer.Record(id, pgn, sa, da, data, timeStamp, false);
            }
            if (pgn == SAE_J1939_Defines.STANDARD_TRANSPORT_DT || pgn == SAE_J1939_Defines.STANDARD_TRANSPORT_CM)
            {
                this.tpProcessor.ProcessMessage(pgn, sa, da, data);
                return;
            }
            if (!this.TracerMode)
            {
                this.Handle(pgn, sa, da, data, timeStamp);
            }
        }

        /// <summary>
        /// One message, from a frame or reassembled: requests to this node are answered (DM2, DM3,
        /// address claim, or a PGN it sends), acknowledgements and DM1/DM2 go to the DM listener,
        /// address claims to network management, memory access to this node to the tool and device;
        /// any other PGN with a definition is decoded into the SPN listener.
        /// </summary>
        private void Handle(uint pgn, byte sa, byte? da, byte[] data, long timeStamp)
        {
            bool toMe = da == this.controlSourceAddress;
            switch (pgn)
            {
                case SAE_J1939_Defines.STANDARD_REQUEST:
                    if ((toMe || da == SAE_J1939_Defines.GLOBAL_ADDRESS) && data.Length >= 3)
                    {
                        this.ProcessRequest((uint)(data[0] | data[1] << 8 | data[2] << 16), sa);
                    }
                    return;
                case SAE_J1939_Defines.STANDARD_ACKNOWLEDGE:
                    this.dmMonitor.ProcessAcknowledgement(sa, data);
                    return;
                case SAE_J1939_Defines.STANDARD_ADDRESS_CLAIM:
                    this.networkManagement.ProcessAddressClaim(sa, data);
                    return;
                case SAE_J1939_Defines.STANDARD_DM1:
                case SAE_J1939_Defines.STANDARD_DM2:
                    this.dmMonitor.ProcessMessage(pgn, sa, data, timeStamp);
                    return;
                case SAE_J1939_Defines.STANDARD_MEMORY_ACCESS_REQUEST:
                    if (toMe && data.Length >= 8)
                    {
                        this.maDevice.ProcessRequest(sa, data);
                    }
                    return;
                case SAE_J1939_Defines.STANDARD_MEMORY_ACCESS_RESPONSE:
                    if (toMe && data.Length >= 8)
                    {
                        this.maTool.ProcessResponse(sa, data);
                    }
                    return;
                case SAE_J1939_Defines.STANDARD_BINARY_DATA_TRANSFER:
                    if (toMe && data.Length >= 1)
                    {
                        this.maDevice.ProcessData(sa, data);
                        this.maTool.ProcessData(sa, data);
                    }
                    return;
                case SAE_J1939_Defines.STANDARD_DATA_SECURITY:
                    if (toMe && data.Length >= 6)
                    {
                        this.maDevice.ProcessSecurity(sa, data);
                        this.maTool.ProcessSecurity(sa, data);
                    }
                    return;
            }
            this.Decode(pgn, sa, da, data, timeStamp);
        }

        private void ProcessRequest(uint requested, byte sa)
        {
            if (requested == SAE_J1939_Defines.STANDARD_DM2)
            {
                this.dmTransmitter.Process_DM2_Request(sa);
            }
            else if (requested == SAE_J1939_Defines.STANDARD_DM3)
            {
                this.dmTransmitter.Process_DM3_Request(sa);
            }
            else if (requested == SAE_J1939_Defines.STANDARD_ADDRESS_CLAIM)
            {
                this.networkManagement.SendAddressClaimed(SAE_J1939_Defines.GLOBAL_ADDRESS);
            }
            else if (this.ecu.PGN_Collection_Out.Find_PGN_Full(requested) != null)
            {
                this.ecu.Send_PGN(requested, null, sa, true, true);
            }
        }

        /// <summary>
        /// The definition for pgn from sa (shipped or undocumented, else proprietary); the frame
        /// is stored in it, and each of its SPNs gets its value for sa and da and goes to the
        /// listener. Unknown PGNs are dropped.
        /// </summary>
        private void Decode(uint pgn, byte sa, byte? da, byte[] data, long timeStamp)
        {
            PgnDefinition definition = this.filter.GetPGN_DescriptionItem_Instance(pgn, sa);
            if (definition == null)
            {
                return;
            }
            definition.InOutData.GetOrCreate(definition, sa, da, data);
            foreach (Spn spn in definition.SPNs)
            {
                ParameterValue value = spn.ValuesFrom_SA_DA.GetOrAdd(pgn, spn.SPN_Number, sa, da, true);
                value.IsActive = true;
                object decoded = ItemValueFormatter.DecodeValue(spn, data, spn.PropertiesSPN.StartPosByte);
                if (decoded is string)
                {
                    value.Value_String = (string)decoded;
                }
                else if (decoded is double)
                {
                    value.Value = (double)decoded;
                }
                this.spnMonitor.UpdateSpnValue(definition, spn, sa, da, timeStamp);
            }
        }

        /// <summary>
        /// A reassembled message is queued with its own copy of the data, cut to the announced
        /// length, and with the destination only for PDU1 PGNs.
        /// </summary>
        private void OnTransportDataReceived(DataItemEventArgs e)
        {
            SAE_Item_Data_Base item = e.TransportDataItem;
            int length = item.TP != null ? Math.Min(item.TP.TP_Properties.TotalLength, item.DataLength) : item.DataLength;
            byte[] data = new byte[length];
            Array.Copy(item.Data, data, length);
            this.assembledQueue.Enqueue(new SAE_Item_Data_Base()
            {
                SourceAddress = item.SourceAddress,
                DestinationAddress = (item.PGN_Number >> 8 & 0xFF) < 240 ? item.DestinationAddress : null,
                PGN_Number = item.PGN_Number,
                Data = data
            });
        }

        #endregion

        /// <summary>
        /// Every second: SPNs silent for 2 s become inactive, and the DM1 goes out.
        /// </summary>
        public void ProcessPeriodic()
        {
            lock (this.sync)
            {
                this.spnMonitor.CheckTimeouts();
                this.dmTransmitter.ProcessPeriodic();
            }
        }

        #region Send and threads

        private void RaiseTxMessage(CAN_MessageEventArgs e)
        {
            this.Tx_Message?.Invoke(e);
        }

        /// <summary>
        /// A raw frame goes to the send queue while the send thread runs, else out at once.
        /// </summary>
        private void Send(CAN_MessageEventArgs e)
        {
            EventArgsQueue<CAN_MessageEventArgs> queue = this.ecu.CircularBuffer_SendMsg;
            if (queue != null && !queue.IsFull)
            {
                queue.Enqueue(e);
            }
            else
            {
                this.RaiseTxMessage(e);
            }
        }

        /// <summary>
        /// The transmitter's single frames go to a queue that a background thread empties into
        /// Tx_Message.
        /// </summary>
        public void StartThread_TX()
        {
            this.StopThread_TX();
            this.Thread_TX = true;
            this.ecu.CircularBuffer_SendMsg = this.sendQueue.Queue;
            this.threadTx = new Thread(this.RunThreadTx) { IsBackground = true };
            this.threadTx.Start();
        }

        /// <summary>
        /// Frames go out directly again.
        /// </summary>
        public void StopThread_TX()
        {
            this.Thread_TX = false;
            this.threadTx?.Join();
            this.threadTx = null;
            this.ecu.CircularBuffer_SendMsg = null;
        }

        private void RunThreadTx()
        {
            while (this.Thread_TX)
            {
                CAN_MessageEventArgs e = this.sendQueue.Queue.Dequeue();
                if (e == null)
                {
                    Thread.Sleep(1);
                    continue;
                }
                // The queue reuses its slots, so the frame is copied out first.
                this.RaiseTxMessage(new CAN_MessageEventArgs() { ID = e.ID, Data = e.Data, TimeStamp = e.TimeStamp });
            }
        }

        /// <summary>
        /// PollReceive runs on a background thread instead of the caller's timer.
        /// </summary>
        public void StartThread_RX()
        {
            this.StopThread_RX();
            this.Thread_RX = true;
            this.threadRx = new Thread(this.RunThreadRx) { IsBackground = true };
            this.threadRx.Start();
        }

        public void StopThread_RX()
        {
            this.Thread_RX = false;
            this.threadRx?.Join();
            this.threadRx = null;
        }

        private void RunThreadRx()
        {
            while (this.Thread_RX)
            {
                this.PollReceive();
                Thread.Sleep(1);
            }
        }

        #endregion
    }
}
