/*
 * Runs the J1939 transport-protocol layer for one node, driven from outside by incoming frames and
 * clock updates. ProcessMessage sorts connection-management frames (request to send, clear to
 * send, broadcast announce, end-of-message acknowledgement) and data packets, and creates or
 * reuses TransportSession objects for each source/destination pair. Outgoing transfers are queued
 * by Request_For_TP_StartSend and started one at a time when CurrentTime is set. Sessions report
 * status and data back through handlers here, which queue those events. The queued events are
 * raised in batches on later ticks, while CAN frames from sessions are forwarded at once.
 */
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
  internal class TransportProtocolProcessor : I_TP_Processor
  {
    private ulong currentTime;
    private bool transmitEnable;
    /// <summary>
    /// Position in TP_PGN_Collection_Out of the one outgoing item serviced per tick; it moves on
    /// round-robin and wraps to 0.
    /// </summary>
    private int sendIndex;
    /// <summary>
    /// Time of the last sendIndex advance, used to hold each outgoing item for more than 200 time
    /// units once its session is idle.
    /// </summary>
    private ulong lastSendSwitchTime;
    /// <summary>
    /// Incoming data items looked up by source, destination and sometimes PGN; receiving sessions
    /// are reached through each item's TP.
    /// </summary>
    private readonly SAE_Items_Collection tpPgnCollectionIn = new SAE_Items_Collection();
    /// <summary>
    /// Outgoing data items; ProcessTick starts them according to their J1939_TP_Queue state.
    /// </summary>
    private readonly SAE_Items_Collection tpPgnCollectionOut = new SAE_Items_Collection();
    private PgnFilter pgnFilter = new PgnFilter();
    private J1939_TP_CM_ControlModeEnum controlMode = J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX;
    /// <summary>
    /// Compared with the destination of incoming requests to send to decide whether this node must
    /// answer them.
    /// </summary>
    internal byte sourceAddress = 254;
    private bool tpIsActive = true;
    private bool tpAcceptsBam = true;
    /// <summary>
    /// One connection item per incoming source/destination pair; while it is active, a new request
    /// or announce for that pair is refused or ignored.
    /// </summary>
    internal SAE_Items_Collection receiveTpItems = new SAE_Items_Collection();
    /// <summary>
    /// One connection item per outgoing source/destination pair; an active one makes
    /// Request_For_TP_StartSend return false.
    /// </summary>
    internal SAE_Items_Collection sendTpItems = new SAE_Items_Collection();
    /// <summary>
    /// Holds up to 1000 data-transfer events; when full, new events are dropped rather than
    /// blocking the session.
    /// </summary>
    private EventArgsQueue<J1939_TP_DataTransferEventArgs> dataTransferQueue = new EventArgsQueue<J1939_TP_DataTransferEventArgs>(1000);
    private EventArgsQueue<J1939_TP_StatusExEventArgs> statusQueue = new EventArgsQueue<J1939_TP_StatusExEventArgs>(1000);

    /// <summary>
    /// The filter supplies the PGN definition that the first Request_For_TP_StartSend overload
    /// builds its item from.
    /// </summary>
    internal TransportProtocolProcessor(PgnFilter pgnFilter) => this.pgnFilter = pgnFilter;

    /// <summary>
    /// Sets this node's own address; the core calls it when its source address changes.
    /// </summary>
    internal void SetSourceAddress(byte sourceAddress) => this.sourceAddress = sourceAddress;

    public event CAN_MessageEventHandler CanMessage;

    public event J1939_TP_StatusExEventHandler TP_Status;

    public event J1939_TP_DataTransferEventHandler TP_DataTranfer;

    public event J1939_TP_New_TP_In_EventHandler TP_New_In;

    public event J1939_TP_Process_RTS_EventHandler TP_Process_Request_To_Send;

    public SAE_Items_Collection TP_PGN_Collection_In => this.tpPgnCollectionIn;

    public SAE_Items_Collection TP_PGN_Collection_Out => this.tpPgnCollectionOut;

    /// <summary>
    /// The clock input for the whole layer: every assignment runs one ProcessTick, even if the
    /// value has not changed.
    /// </summary>
    public ulong CurrentTime
    {
      get => this.currentTime;
      set
      {
        this.currentTime = value;
        this.ProcessTick();
      }
    }

    public bool TransmitEnable
    {
      get => this.transmitEnable;
      set => this.transmitEnable = value;
    }

    public J1939_TP_CM_ControlModeEnum TP_ControlMode
    {
      get => this.controlMode;
      set => this.controlMode = value;
    }

    public bool TP_IsActive
    {
      get => this.tpIsActive;
      set => this.tpIsActive = value;
    }

    public bool TP_AcceptsBAM
    {
      get => this.tpAcceptsBam;
      set => this.tpAcceptsBam = value;
    }

    private void SendCanMessage(
      uint id,
      byte[] data)
    {
      CAN_MessageEventHandler canMessageEventHandler = this.CanMessage;
      if (canMessageEventHandler == null)
        return;
      canMessageEventHandler(new CAN_MessageEventArgs()
      {
        ID = id,
        Data = data
      });
    }

    /// <summary>
    /// Builds a full PGN item from the filter's definition, with a zeroed buffer of the defined
    /// length, and overwrites it with data when data is given. It then hands the item to the
    /// overload below. startNow is not read here.
    /// </summary>
    public bool Request_For_TP_StartSend(
      J1939_TP_TypeOfTransportEnum type,
      uint pgn_number,
      byte[] data,
      byte sa,
      byte da,
      bool startNow)
    {
      PgnDefinition pgnDefinition = this.pgnFilter.GetPgn(pgn_number);
      SAE_Item_PGN_Full full = new SAE_Item_PGN_Full()
      {
        SourceAddress = sa,
        DestinationAddress = new byte?(da),
        Description = pgnDefinition.Description,
        PGN_Number = pgnDefinition.PGN_Number,
        Data = new byte[pgnDefinition.DataLength],
        Properties = new ItemProperties()
        {
          DataPage = pgnDefinition.DataPage,
          ExtendedDataPage = pgnDefinition.ExtendedDataPage,
          GroupExtension = pgnDefinition.GroupExtension,
          PDUType = pgnDefinition.PDUType,
          PDU_Format = pgnDefinition.PDU_Format,
          PDU_Specific = pgnDefinition.PDU_Specific,
          Priority = pgnDefinition.Priority
        }
      };
      if (data != null)
        full.SetData(data);
      J1939_TP_RequestForTPSendEventArgs e = new J1939_TP_RequestForTPSendEventArgs();
      e.TransportDataItem = full;
      e.TypeTP = type;
      return this.Request_For_TP_StartSend(e);
    }

    /// <summary>
    /// Queues an outgoing transfer for the item's source/destination pair and returns true only
    /// when the transfer was queued. The pair's connection item is created on first use and shares
    /// the session with the data item. A session already on the item is reset and reused, so its
    /// existing event subscriptions stay valid. The queue state is set last, which makes the item
    /// eligible for ProcessTick.
    /// </summary>
    public bool Request_For_TP_StartSend(J1939_TP_RequestForTPSendEventArgs e)
    {
      SAE_Item_Data_Base transportDataItem = e.TransportDataItem;
      SAE_Item_TP tpItem = (SAE_Item_TP) this.sendTpItems[transportDataItem.SourceAddress, transportDataItem.DestinationAddress, true];
      // Only one active send per source/destination pair; a second request while one runs is
      // refused without touching the first.
      if (tpItem != null && tpItem.IsActive)
        return false;
      if (tpItem == null)
      {
        tpItem = new SAE_Item_TP()
        {
          SourceAddress = transportDataItem.SourceAddress,
          DestinationAddress = transportDataItem.DestinationAddress,
          IsActive = true
        };
        this.sendTpItems.AddOrReplaceItem(tpItem);
      }
      transportDataItem.IsActive = true;
      this.TP_PGN_Collection_Out.AddOrReplaceItem(transportDataItem);
      if (transportDataItem.TP == null)
      {
        // New sessions start with all three timestamps at the current time and are wired to this
        // processor's three handlers.
        TransportSession session = new TransportSession();
        session.TP_Source = transportDataItem;
        session.CurrentTime = this.CurrentTime;
        session.LastTxTime = this.CurrentTime;
        session.LastRxTime = this.CurrentTime;
        transportDataItem.TP = session;
        tpItem.TP = session;
        session.StatusChanged += new J1939_TP_StatusExEventHandler(this.OnTransportStatus);
        session.DataTransfer += new J1939_TP_DataTransferEventHandler(this.OnTransportDataTransfer);
        session.CanMessage += new CAN_MessageEventHandler(this.OnTransportCanMessage);
      }
      else
      {
        transportDataItem.TP.TP_Source = transportDataItem;
        tpItem.TP = transportDataItem.TP;
        transportDataItem.TP.Reset();
        transportDataItem.TP.CurrentTime = this.CurrentTime;
        transportDataItem.TP.LastTxTime = this.CurrentTime;
        transportDataItem.TP.LastRxTime = this.CurrentTime;
      }
      // Without data no queue state is set, so ProcessTick never starts the transfer, and the call
      // reports false.
      if (transportDataItem.Data != null)
      {
        if (e.TypeTP == J1939_TP_TypeOfTransportEnum.BAM_SEND)
          transportDataItem.J1939_TP_Queue = J1939_TP_QueueEnum.RequestToStartSend_BAM;
        else
          transportDataItem.J1939_TP_Queue = J1939_TP_QueueEnum.RequestToStartSend;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sends an 8-byte acknowledgement frame from sa to da, or to 255 when da is null. Byte 0 holds
    /// the acknowledgement code and byte 1 the group function. Bytes 2-3 are 0xFF, byte 4 repeats
    /// the destination, and bytes 5-7 hold the PGN low byte first.
    /// </summary>
    public void SendAcknowledgement(
      J1939_MA_AcknowledgementEnum acknowledgement,
      uint pgnNumber,
      byte groupFunction,
      byte sa,
      byte? da)
    {
      byte destination = byte.MaxValue;
      if (da.HasValue)
        destination = da.Value;
      uint canId = PgnDefinition.BuildCanId(6, 0, 0, 232, destination, sa);
      byte[] data = new byte[8];
      data[0] = (byte) acknowledgement;
      data[1] = groupFunction;
      data[2] = byte.MaxValue;
      data[3] = byte.MaxValue;
      data[4] = destination;
      // Example: pgnNumber 0x012345 gives data[5]=0x45, data[6]=0x23, data[7]=0x01.
      data[5] = (byte) (pgnNumber & (uint) byte.MaxValue);
      data[6] = (byte) (pgnNumber >> 8 & (uint) byte.MaxValue);
      data[7] = (byte) (pgnNumber >> 16 & (uint) byte.MaxValue);
      this.SendCanMessage(canId, data);
    }

    /// <summary>
    /// On end of message or abort, clears the active flags of the pair's connection item and data
    /// item. Receive and send collections are cleared separately according to the transport type,
    /// which frees the pair for a new transfer. Every status event, not only final ones, is then
    /// queued for delivery in ProcessTick.
    /// </summary>
    private void OnTransportStatus(J1939_TP_StatusExEventArgs e)
    {
      switch (e.Status)
      {
        case J1939_TP_MultipacketStateEnum.mpt_endOfMessage:
        case J1939_TP_MultipacketStateEnum.mpt_connectionAbort:
          if (e.TypeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_RECEIVE || e.TypeOfTransport == J1939_TP_TypeOfTransportEnum.RTS_RECEIVE)
          {
            SAE_Item_TP receivedTpItem = (SAE_Item_TP) this.receiveTpItems[e.SourceAddress, new byte?(e.DestinationAddress)];
            if (receivedTpItem != null)
              receivedTpItem.IsActive = false;
            SAE_Item_Data_Base receivedDataItem = (SAE_Item_Data_Base) this.TP_PGN_Collection_In[e.SourceAddress, new byte?(e.DestinationAddress), true];
            if (receivedDataItem != null)
              receivedDataItem.IsActive = false;
          }
          if (e.TypeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_SEND || e.TypeOfTransport == J1939_TP_TypeOfTransportEnum.RTS_SEND)
          {
            SAE_Item_TP sentTpItem = (SAE_Item_TP) this.sendTpItems[e.SourceAddress, new byte?(e.DestinationAddress)];
            if (sentTpItem != null)
              sentTpItem.IsActive = false;
            // A send item without a destination is reported with 255.
            SAE_Item_Data_Base sentDataItem = (SAE_Item_Data_Base) (this.TP_PGN_Collection_Out[e.SourceAddress, new byte?(e.DestinationAddress), true] ?? (e.DestinationAddress == byte.MaxValue ? this.TP_PGN_Collection_Out[e.SourceAddress, null, true] : null));
            if (sentDataItem != null)
              sentDataItem.IsActive = false;
            break;
          }
          break;
      }
      // A full queue drops the event, but the active flags above have already been cleared.
      if (this.statusQueue.IsFull)
        return;
      this.statusQueue.Enqueue(e);
    }

    /// <summary>
    /// Data-transfer events are only queued here; ProcessTick raises them as TP_DataTranfer, at
    /// most 30 per tick.
    /// </summary>
    private void OnTransportDataTransfer(
      J1939_TP_DataTransferEventArgs e)
    {
      if (this.dataTransferQueue.IsFull)
        return;
      this.dataTransferQueue.Enqueue(e);
    }

    /// <summary>
    /// Unlike status and data events, frames produced by sessions are passed to CanMessage
    /// immediately.
    /// </summary>
    private void OnTransportCanMessage(CAN_MessageEventArgs e)
    {
      CAN_MessageEventHandler canMessageEventHandler = this.CanMessage;
      if (canMessageEventHandler == null)
        return;
      canMessageEventHandler(e);
    }

    public void ProcessMessage(TransportMessageEventArgs e) => this.ProcessMessage(e.TransportPGN, e.SourceAddress, e.DestinationAddress, e.Data);

    /// <summary>
    /// Handles one transport-protocol frame: data packets go to the receiving session of the pair,
    /// and connection-management frames are dispatched on control byte data[0]. Any other PGN, or
    /// any frame while TP_IsActive is false, is ignored.
    /// </summary>
    public void ProcessMessage(
      uint pgn,
      byte sa,
      byte? da,
      byte[] data)
    {
        if (!this.TP_IsActive)
            return;
        if (pgn != SAE_J1939_Defines.STANDARD_TRANSPORT_DT)
        {
            if (pgn != SAE_J1939_Defines.STANDARD_TRANSPORT_CM)
                return;
            switch (data[0])
            {
                case 16:
                    // PGN from bytes 5-7, low byte first: data[5]=0x00, data[6]=0xFE, data[7]=0x01
                    // gives 0x01FE00.
                    uint rtsPgn = ((uint)data[7] << 16) + ((uint)data[6] << 8) + (uint)data[5];
                    // Monitor mode takes requests for any destination; TX_RX mode takes only those
                    // addressed to sourceAddress; any other mode drops them.
                    if (this.TP_ControlMode != J1939_TP_CM_ControlModeEnum.TransportProtocol_Monitor)
                    {
                        if (this.TP_ControlMode != J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX)
                            break;
                        if (da != this.sourceAddress)
                            break;
                    }
                    // Subscribers can refuse the transfer by setting Proceed to false before any
                    // item is created.
                    J1939_TP_Process_RTS_EventArgs e1 = new J1939_TP_Process_RTS_EventArgs();
                    e1.SourceAddress = sa;
                    e1.DestinationAddress = da;
                    e1.PGN_Number = rtsPgn;
                    e1.TypeTP = J1939_TP_TypeOfTransportEnum.RTS_RECEIVE;
                    e1.Proceed = true;
                    this.TP_Process_Request_To_Send?.Invoke(e1);
                    if (!e1.Proceed)
                        break;
                    SAE_Item_TP rtsTpItem = (SAE_Item_TP)this.receiveTpItems[sa, da];
                    if (rtsTpItem != null)
                    {
                        // In TX_RX mode a busy pair is answered with CannotRespond and keeps its
                        // running transfer. In Monitor mode the running one is replaced by a new
                        // session.
                        if (rtsTpItem.IsActive)
                        {
                            if (this.TP_ControlMode == J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX)
                            {
                                this.SendAcknowledgement(J1939_MA_AcknowledgementEnum.CannotRespond, pgn, 0, this.sourceAddress, sa);
                                break;
                            }
                        }
                    }
                    else
                    {
                        rtsTpItem = new SAE_Item_TP();
                        rtsTpItem.SourceAddress = sa;
                        rtsTpItem.DestinationAddress = da;
                        this.receiveTpItems.AddItem(rtsTpItem);
                    }
                    // A fresh data item for every request; AddOrReplaceItem replaces the pair's
                    // previous item in the incoming collection.
                    SAE_Item_Data_Base rtsDataItem = new SAE_Item_Data_Base();
                    rtsDataItem.SourceAddress = sa;
                    rtsDataItem.DestinationAddress = da;
                    rtsDataItem.PGN_Number = rtsPgn;
                    this.TP_PGN_Collection_In.AddOrReplaceItem(rtsDataItem);
                    TransportSession rtsSession = new TransportSession();
                    rtsSession.TP_Source = rtsDataItem;
                    rtsSession.CurrentTime = this.CurrentTime;
                    rtsSession.LastRxTime = this.CurrentTime;
                    rtsSession.LastTxTime = this.CurrentTime;
                    rtsSession.StatusChanged += new J1939_TP_StatusExEventHandler(this.OnTransportStatus);
                    rtsSession.DataTransfer += new J1939_TP_DataTransferEventHandler(this.OnTransportDataTransfer);
                    rtsSession.CanMessage += new CAN_MessageEventHandler(this.OnTransportCanMessage);
                    rtsDataItem.TP = rtsSession;
                    rtsTpItem.TP = rtsSession;
                    // The session is started, and the item marked active, only when this node is
                    // the addressed TX_RX receiver. In Monitor mode the session is created but not
                    // started.
                    if (this.TP_ControlMode == J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX)
                    {
                        if (da == this.sourceAddress)
                        {
                            rtsDataItem.IsActive = true;
                            rtsSession.ProcessRequestToSend(data);
                        }
                    }
                    // Raised for every accepted request, whether or not this node takes part in
                    // it.
                    this.TP_New_In?.Invoke(new J1939_TP_New_TP_InEventArgs()
                    {
                        NewItem = rtsTpItem
                    });
                    break;
                case 17:
                    // A clear to send comes from the receiver, so its sa is the outgoing item's
                    // destination and its da the outgoing item's source; hence the swapped lookup.
                    SAE_Item_Data_Base ctsDataItem = (SAE_Item_Data_Base)this.TP_PGN_Collection_Out[(byte)da, sa];
                    // Clear to send is ignored outside TX_RX mode or when no matching outgoing
                    // item exists.
                    if (this.TP_ControlMode != J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_RX || ctsDataItem == null)
                        break;
                    ctsDataItem.TP.ProcessClearToSend(data);
                    break;
                case 32:
                    // Total length from bytes 1-2, low byte first: data[1]=0x2C, data[2]=0x01
                    // gives 44 + 256 = 300 bytes.
                    uint bamPgn = ((uint)data[7] << 16) + ((uint)data[6] << 8) + (uint)data[5];
                    uint bamLength = (uint)data[1] + (uint)data[2] * 256U;
                    // Announcements are taken in Monitor and TX_RX modes for any destination,
                    // unless TP_AcceptsBAM is false.
                    if (!this.TP_AcceptsBAM || this.TP_ControlMode == J1939_TP_CM_ControlModeEnum.TransportProtocol_TX_Only)
                        break;
                    J1939_TP_Process_RTS_EventArgs e3 = new J1939_TP_Process_RTS_EventArgs();
                    e3.SourceAddress = sa;
                    e3.DestinationAddress = da;
                    e3.PGN_Number = bamPgn;
                    e3.TypeTP = J1939_TP_TypeOfTransportEnum.BAM_RECEIVE;
                    e3.Proceed = true;
                    this.TP_Process_Request_To_Send?.Invoke(e3);
                    if (!e3.Proceed)
                        break;
                    SAE_Item_TP bamTpItem = (SAE_Item_TP)this.receiveTpItems[sa, da];
                    if (bamTpItem != null)
                    {
                        // An announce for a pair whose transfer is still active is ignored
                        // silently, with no acknowledgement frame as in the request case.
                        if (bamTpItem.IsActive)
                            break;
                    }
                    else
                    {
                        bamTpItem = new SAE_Item_TP();
                        bamTpItem.SourceAddress = sa;
                        bamTpItem.DestinationAddress = da;
                        this.receiveTpItems.AddItem(bamTpItem);
                    }
                    // An existing item for the same pair and PGN is reused, and its buffer only
                    // grows: a 300-byte item keeps 300 bytes for a later 100-byte announce.
                    SAE_Item_Data_Base bamDataItem = (SAE_Item_Data_Base)this.TP_PGN_Collection_In[sa, da, bamPgn];
                    if (bamDataItem == null)
                    {
                        bamDataItem = new SAE_Item_Data_Base();
                        bamDataItem.SourceAddress = sa;
                        bamDataItem.DestinationAddress = da;
                        bamDataItem.PGN_Number = bamPgn;
                        bamDataItem.Last_RX = this.CurrentTime;
                        bamDataItem.SetData(new byte[(int)bamLength]);
                        this.TP_PGN_Collection_In.AddItem(bamDataItem);
                    }
                    else if (bamDataItem.DataLength < bamLength)
                    {
                        bamDataItem.SetData(new byte[(int)bamLength]);
                    }
                    // Receive-only session: CanMessage is not subscribed, so any frames it raised
                    // would not be forwarded.
                    TransportSession bamSession = new TransportSession();
                    bamSession.TP_Source = bamDataItem;
                    bamSession.CurrentTime = this.CurrentTime;
                    bamSession.LastTxTime = this.CurrentTime;
                    bamSession.LastRxTime = this.CurrentTime;
                    bamSession.StatusChanged += new J1939_TP_StatusExEventHandler(this.OnTransportStatus);
                    bamSession.DataTransfer += new J1939_TP_DataTransferEventHandler(this.OnTransportDataTransfer);
                    bamDataItem.TP = bamSession;
                    bamTpItem.TP = bamSession;
                    bamDataItem.IsActive = true;
                    bamSession.ProcessBroadcastAnnounce(data);
                    this.TP_New_In?.Invoke(new J1939_TP_New_TP_InEventArgs()
                    {
                        NewItem = bamTpItem
                    });
                    break;
                case 19:
                    // Same swapped-address lookup as clear to send, since the acknowledgement
                    // comes from the receiver.
                    SAE_Item_Data_Base eomDataItem = (SAE_Item_Data_Base)this.TP_PGN_Collection_Out[(byte)da, sa, true];
                    if (eomDataItem == null)
                        break;
                    // The session is notified first, and then the item is marked inactive so the
                    // pair can be reused.
                    eomDataItem.TP.EndOfMessageAcknowledged();
                    eomDataItem.IsActive = false;
                    break;
            }
        }
        else
        {
            // Data packets reach only an active incoming item whose session reports it is
            // receiving; all other packets are dropped.
            SAE_Item_Data_Base dtDataItem = (SAE_Item_Data_Base)this.TP_PGN_Collection_In[sa, da, true];
            if (dtDataItem != null && dtDataItem.TP != null && dtDataItem.TP.IsReceiving())
            {
                dtDataItem.Last_RX = this.CurrentTime;
                dtDataItem.TP.ProcessDataPacket(data);
            }
        }
    }

    /// <summary>
    /// Runs on each CurrentTime update. It first pushes the time into every incoming session, then
    /// services one outgoing item, and finally raises up to 30 queued data events and up to 30
    /// queued status events. Events beyond those limits wait for later ticks.
    /// </summary>
    private void ProcessTick()
    {
      for (int index = 0; index < this.TP_PGN_Collection_In.Count; ++index)
      {
        SAE_Item_Data_Base dataItem = (SAE_Item_Data_Base) this.TP_PGN_Collection_In[index];
        if (dataItem != null && dataItem.TP != null)
          dataItem.TP.CurrentTime = this.CurrentTime;
      }
      if (this.TP_PGN_Collection_Out.Count > 0)
      {
        // Only the item at sendIndex is serviced per tick, so queued transfers start one after
        // another rather than together.
        SAE_Item_Data_Base dataItem = (SAE_Item_Data_Base) this.TP_PGN_Collection_Out[this.sendIndex];
        int messageLength = 0;
        switch (dataItem.J1939_TP_Queue)
        {
          case J1939_TP_QueueEnum.RequestToStartSend:
            dataItem.J1939_TP_Queue = J1939_TP_QueueEnum.BeingProcessed;
            // A MessageLength of -1 means use the buffer length: MessageLength -1 with DataLength
            // 20 sends 20 bytes, while MessageLength 12 sends 12.
            messageLength = dataItem.MessageLength > -1 ? dataItem.MessageLength : dataItem.DataLength;
            dataItem.TP.CurrentTime = this.CurrentTime;
            dataItem.TP.StartSendRts(0, messageLength);
            break;
          case J1939_TP_QueueEnum.RequestToStartSend_BAM:
            dataItem.J1939_TP_Queue = J1939_TP_QueueEnum.BeingProcessed;
            messageLength = dataItem.MessageLength > -1 ? dataItem.MessageLength : dataItem.DataLength;
            dataItem.TP.CurrentTime = this.CurrentTime;
            dataItem.TP.StartSendBam(0, messageLength);
            break;
          // Items in other queue states get no time update from this loop.
          case J1939_TP_QueueEnum.BeingProcessed:
            if (dataItem != null && dataItem.TP != null)
              dataItem.TP.CurrentTime = this.CurrentTime;
            break;
        }
        // Moves to the next outgoing item only when the current session is not busy and more than
        // 200 time units have passed since the last move. Example: last move at 1000, now 1150
        // stays put; now 1201 advances.
        if (!dataItem.TP.IsBusy && this.CurrentTime - this.lastSendSwitchTime > 200UL)
        {
          ++this.sendIndex;
          this.lastSendSwitchTime = this.CurrentTime;
          if (this.sendIndex >= this.TP_PGN_Collection_Out.Count)
            this.sendIndex = 0;
        }
      }
      if (!this.dataTransferQueue.IsEmpty)
      {
        // Capped at 30 per tick so one tick cannot spend unbounded time in subscriber handlers.
        for (int index = 0; index < 30 && !this.dataTransferQueue.IsEmpty; ++index)
        {
          J1939_TP_DataTransferEventArgs transferEventArgs = this.dataTransferQueue.Dequeue();
          if (transferEventArgs != null)
            this.TP_DataTranfer?.Invoke(transferEventArgs);
        }
      }
      if (this.statusQueue.IsEmpty)
        return;
      for (int index = 0; index < 30 && !this.statusQueue.IsEmpty; ++index)
      {
        J1939_TP_StatusExEventArgs statusExEventArgs = this.statusQueue.Dequeue();
        if (statusExEventArgs != null)
          this.TP_Status?.Invoke(statusExEventArgs);
      }
    }
  }
}
