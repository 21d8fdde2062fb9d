/*
 * Public contracts for a J1939 stack. A controller hub hands out listener, transmitter, transport,
 * memory-access and network-management objects through its Get_ methods, so callers can work
 * through these interfaces alone. Raw frames enter through the controller's ManagePacketCAN, and
 * outgoing frames leave through its Tx_Message event. Most parts pair an In or Out item collection
 * with Add and Delete methods and events for arriving or changing items.
 */
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Items;
using System;
using System.Collections.Generic;

namespace Zaltarix.SAE_J1939.SAE_Interface
{
    /// <summary>
    /// The receiving side of diagnostic messages keeps received items in DM_Collection_In. Its
    /// events separate a new DTC, an updated DTC, an activity change, an empty fault message and
    /// negative acknowledgements to DM2 and DM3 requests.
    /// </summary>
    public interface I_DM_Listener
    {
        event SAE_Item_EventHandler DM_ActivityChange_DTC_In;
        event J1939_DM_Empty_EventHandler DM_ZeroActiveFaultsMessage;
        event J1939_AcknowledgeReceivedEventHandler DM2_NACK_Response;
        event J1939_AcknowledgeReceivedEventHandler DM3_NACK_Response;
        event J1939_DTC_ItemEventHandler DM_NewDTC_In;
        event J1939_DTC_ItemEventHandler DM_UpdateDTC_In;
        SAE_Items_DM_Collection DM_Collection_In { get; }
        void Delete_DTC_In(SAE_Item_DTC item);
        /// <summary>
        /// C# binds default argument values at the call site from the declaration the caller sees,
        /// so a call made through this interface gets GLOBAL_ADDRESS here whatever default an
        /// implementing class declares.
        /// </summary>
        void DM2_Request(byte destinationAddress = SAE_J1939_Defines.GLOBAL_ADDRESS);
        void DM3_Request(byte destinationAddress = SAE_J1939_Defines.GLOBAL_ADDRESS);
    }

    /// <summary>
    /// The transmitting side of diagnostic messages has two outgoing collections,
    /// DTC_Collection_Out and DM_Collection_Out, and separate flags for DM2 support, DM3 support
    /// and sending an empty DM1.
    /// </summary>
    public interface I_DM_Transmitter
    {
        bool DM_TransmitEnable { get; set; }
        event EventHandler OnClearAll_DTC;
        event EventHandler OnDM2;
        event EventHandler OnDM3;
        event TransmittModeChangesEventHandler DM_TransmittModeChanged;
        SAE_Items_DM_Collection DTC_Collection_Out { get; }
        SAE_Items_DM_Collection DM_Collection_Out { get; }
        /// <summary>
        /// This overload builds the item from its fields and returns it; the next overload adds an
        /// item the caller already built.
        /// </summary>
        SAE_Item_DTC Add_DTC_Out(J1939_DM_MessageTypeEnum type, uint spn_number, byte fmi, uint occurence, J1939_DM_WholeMessageStatus_Full status);
        void Add_DTC_Out(SAE_Item_DTC item);
        void Delete_DTC_Out(SAE_Item_DTC item);
        void Add_ZeroActiveFaults_DM_Out(J1939_DM_MessageTypeEnum type);
        void Clear_DTCs_Out();
        bool SendZeroActiveFaultsDM1 { get; set; }
        bool DM2_Support { get; set; }
        bool DM3_Support { get; set; }
        void Process_DM2_Request(byte requestor_sa);
        void Process_DM3_Request(byte requestor_sa);
        bool DM2_MPT_CM { get; set; }
        /// <summary>
        /// Transmission is exposed three ways: the DM_TransmitEnable property, this method and the
        /// DM_TransmittModeChanged event.
        /// </summary>
        void SetTransmitMode(bool enable);
    }

    /// <summary>
    /// Each Get_ method returns one sub-interface; Get_TP_Processor is the only one that takes a
    /// parameter, the control mode.
    /// </summary>
    public interface I_J1939_Controller
    {
        I_SPN_Listener Get_SPN_Listener();
        I_SPN_Transmitter Get_SPN_Transmitter();
        I_DM_Listener Get_DM_Listener();
        I_DM_Transmitter Get_DM_Transmitter();
        I_TP_Processor Get_TP_Processor(J1939_TP_CM_ControlModeEnum type);
        I_MemoryAccess_Tool Get_MA_Tool();
        I_MemoryAccess_Device Get_MA_Device();
        I_NetworkManagement GetNetworkManagement();
        event CAN_MessageEventHandler Tx_Message;
        event EventHandler SourceAddressChanged;
        void Get_SPN_Description(SPN_DescriptionEventArgs e);
        void Get_PGN_Description(PGN_DescriptionEventArgs e);
        /// <summary>
        /// Entry point for one received frame, given its identifier, payload bytes and time stamp.
        /// </summary>
        void ManagePacketCAN(uint id, byte[] data, long timeStamp);
        byte ControlSourceAddress { get; set; }
        bool TracerMode { get; set; }
        bool Thread_TX { get; set; }
        bool Thread_RX { get; set; }
        void StartThread_TX();
        void StopThread_TX();
        void StartThread_RX();
        void StopThread_RX();
        Manufacturer FindManufacturer(uint code);
        List<Manufacturer> Manufacturers { get; }
    }

    /// <summary>
    /// The device side of memory access has events that report received requests and sent
    /// responses. Other events ask the host to validate keys, give the security level and error
    /// indicator, and supply data for read commands.
    /// </summary>
    public interface I_MemoryAccess_Device
    {
        event J1939_MA_RQ_R_ItemEventHandler RequestReceived;
        event J1939_MA_RQ_R_ItemEventHandler ResponseSent;
        event J1939_MA_KeyIsValidEventHandler KeyIsValid;
        event J1939_MA_GetSecurityLevelEventHandler GetSecurityLevel;
        event J1939_MA_GetErrorIndicatorEventHandler GetErrorIndicator;
        event J1939_MA_GetTransportDataEventHandler GetData_ReadCommand;
        SAE_Items_RQ_RESP_Collection RQ_R_Items { get; }
        SAE_Items_RQ_RESP_Collection RQ_R_Sessions { get; }
        int MaxTransportProtocolLength { get; set; }
        SAE_Item_MA_Response SendMemoryAccessResponse(byte toolAddress, J1939_MA_ResponseProperties props);
        /// <summary>
        /// The host assigns these delegates. Both take the access mode, two bytes and progress
        /// properties, and the write variant also takes an object payload.
        /// </summary>
        Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties> DisplayProgress_ReadCommand { get; set; }
        Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties, object> ProcessData_WriteCommand { get; set; }
    }

    /// <summary>
    /// The tool side mirrors the device: it sends requests, reports sent requests and received
    /// responses, asks the host for a key and for data to write, and takes host delegates for write
    /// progress and read data.
    /// </summary>
    public interface I_MemoryAccess_Tool
    {
        event J1939_MA_RQ_R_ItemEventHandler MA_RequestSent;
        event J1939_MA_RQ_R_ItemEventHandler MA_ResponseReceived;
        event J1939_MA_GetKeyEventHandler MA_GetKey;
        event J1939_MA_GetTransportDataEventHandler MA_GetData_WriteCommand;
        SAE_Items_RQ_RESP_Collection MA_RQ_R_Items { get; }
        SAE_Items_RQ_RESP_Collection MA_RQ_R_Sessions { get; }
        int MaxTransportProtocolLength { get; set; }
        SAE_Item_MA_Request SendMemoryAccessRequest(byte device_address, J1939_MA_MemoryAccessRequestProperties props);
        /// <summary>
        /// Write sessions take both a length and a data object; read sessions take only a length.
        /// </summary>
        SAE_Item_MA_RequestSession StartMemoryAccessRequestSession_Write(J1939_MA_MemoryAccessModeEnum accessType, byte device_address, int userLevel, int[] specifications, int data_length, object data_object);
        SAE_Item_MA_RequestSession StartMemoryAccessRequestSession_Read(J1939_MA_MemoryAccessModeEnum accessType, byte device_address, int userLevel, int[] specifications, int dataLength);
        Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties> MA_DisplayProgress_WriteCommand { get; set; }
        Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties, object> MA_ProcessData_ReadCommand { get; set; }
    }

    /// <summary>
    /// The 64-bit NAME is exposed whole and also as its separate J1939 fields, each a settable
    /// property.
    /// </summary>
    public interface I_NetworkManagement
    {
        event AddressClaimReceivedEventHandler AddressClaimReceived;
        ulong NAME { get; set; }
        bool ArbitraryAddressCapable { get; set; }
        uint IdentityNumber { get; set; }
        uint IndustryGroup { get; set; }
        uint VehicleSystemInstance { get; set; }
        uint VehicleSystem { get; set; }
        uint Function { get; set; }
        uint FunctionInstance { get; set; }
        uint ECU_Instance { get; set; }
        uint ManufacturerCode { get; set; }
        /// <summary>
        /// AddressClaimReceived is the event declared for received claims.
        /// </summary>
        void SendRequestForAddressClaim(byte da);
        List<J1939_NetworkMember> NetworkMembers { get; set; }
        void Clear();
    }

    /// <summary>
    /// Replay works on the items in TraceRecordItem_Collection_Out and is driven by Start, Pause,
    /// Continue and Stop. Destination addresses are nullable bytes.
    /// </summary>
    public interface I_PGN_Player
    {
        event EventHandler ItemSend;
        SAE_TraceRecordItem_Collection TraceRecordItem_Collection_Out { get; }
        bool Active { get; set; }
        void Clear_TraceRecords();
        SAE_TraceRecordItem Add_TraceItem_Out(uint id, uint pgn_number, byte sa, byte? da, byte[] data, long timeStamp);
        SAE_TraceRecordItem Add_TraceItem_Out(SAE_TraceRecordItem item);
        void Send_PGN(uint pgn_number, byte source_address, byte? destination_address, byte[] data);
        void StartReplay();
        void PauseReplay();
        void ContinueReplay();
        void StopReplay();
    }

    public interface I_PGN_Tracer
    {
        event SAE_Item_EventHandler TraceItem_Receive;
        SAE_TraceRecordItem_Collection TraceRecordItem_Collection_In { get; }
        void Clear_TraceRecords();
        bool Active { get; set; }
    }

    /// <summary>
    /// One Add_PGN_Out overload takes no source address, one takes it explicitly, and the
    /// int-returning one adds an item already built.
    /// </summary>
    public interface I_PGN_Transmitter
    {
        SAE_Items_PGN_Collection PGN_Collection_Out { get; }
        bool PGN_TransmitEnable { get; set; }
        SAE_Item_PGN_Full Add_PGN_Out(uint pgn_number, byte? da, uint customRepRate, byte priority);
        SAE_Item_PGN_Full Add_PGN_Out(uint pgn_number, byte sa, byte? da, uint customRepRate, byte priority);
        int Add_PGN_Out(SAE_Item_PGN_Full w_pgn_out);
        void Delete_PGN_Out(SAE_Item_PGN_Full item);
        void Clear_PGNs_Out();
        /// <summary>
        /// Same signature as I_SPN_Transmitter.Send_PGN, so a class implementing both interfaces
        /// can satisfy them with one public method.
        /// </summary>
        void Send_PGN(uint pgn_number, byte[] data, byte? destination_address, bool fromList, bool onRequest);
    }

    /// <summary>
    /// Exposes received PGNs and SPNs as collections, with events for receipt and activity change;
    /// PGN_Request defaults to GLOBAL_ADDRESS like the DM requests.
    /// </summary>
    public interface I_SPN_Listener
    {
        event SAE_Item_EventHandler SPN_Receive;
        event SAE_Item_EventHandler SPN_ActivityChange;
        SAE_Items_PGN_Collection PGN_Collection_In { get; }
        SAE_Items_SPN_Collection SPN_Collection_In { get; }
        void Delete_SPN_In(SAE_Item_SPN_Full item);
        void PGN_Request(uint pgn_number, byte destinationAddress = SAE_J1939_Defines.GLOBAL_ADDRESS);
    }

    public interface I_SPN_Transmitter
    {
        event TransmittModeChangesEventHandler SPN_TransmittModeChanged;
        SAE_Items_PGN_Collection PGN_Collection_Out { get; }
        SAE_Items_SPN_Collection SPN_Collection_Out { get; }
        bool SPN_TransmitEnable { get; set; }
        SAE_Item_SPN_Full Add_SPN_Out(uint spn_number, uint pgn_number, byte? da);
        SAE_Item_SPN_Full Add_SPN_Out(uint spn_number, byte? da);
        int Add_SPN_Out(SAE_Item_SPN_Full w_spn_out);
        void Delete_SPN_Out(SAE_Item_SPN_Full item);
        void Clear_SPNs_Out();
        void Send_PGN(uint pgn_number, byte[] data, byte? destination_address, bool fromList, bool onRequest);
        void SetTransmitMode(bool enable);
    }

    /// <summary>
    /// Two collections for incoming and outgoing transfers, events for status, data transfer, new
    /// incoming transfers and request-to-send, and a settable control mode.
    /// </summary>
    public interface I_TP_Processor
    {
        event J1939_TP_StatusExEventHandler TP_Status;
        event J1939_TP_DataTransferEventHandler TP_DataTranfer;
        event J1939_TP_New_TP_In_EventHandler TP_New_In;
        event J1939_TP_Process_RTS_EventHandler TP_Process_Request_To_Send;
        SAE_Items_Collection TP_PGN_Collection_In { get; }
        SAE_Items_Collection TP_PGN_Collection_Out { get; }
        J1939_TP_CM_ControlModeEnum TP_ControlMode { get; set; }
        bool Request_For_TP_StartSend(J1939_TP_RequestForTPSendEventArgs e);
        /// <summary>
        /// Both overloads return bool; this one takes the transfer fields directly, including
        /// startNow, while the other takes a prepared args object.
        /// </summary>
        bool Request_For_TP_StartSend(J1939_TP_TypeOfTransportEnum type, uint pgn_number, byte[] data, byte sa, byte da, bool startNow);
        bool TP_IsActive { get; set; }
        bool TP_AcceptsBAM { get; set; }
    }
}
