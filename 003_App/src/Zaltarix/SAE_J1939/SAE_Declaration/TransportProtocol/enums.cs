/*
 * Transport-protocol enumerations for send queue state, control mode, direction, abort reasons,
 * transport type and multipacket session state.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    public enum J1939_TP_QueueEnum { RequestToStartSend, RequestToStartSend_BAM, BeingProcessed, Idle }
    /// <summary>
    /// NotSet has no explicit value and follows TransportProtocol_TX_Only, so it is 3.
    /// </summary>
    public enum J1939_TP_CM_ControlModeEnum { TransportProtocol_Monitor = 0,TransportProtocol_TX_RX=1,TransportProtocol_TX_Only=2, NotSet }
    public enum J1939_TP_DirectionEnum { RX = 0, TX = 1 }

    /// <summary>
    /// The reasons start at 1 and there is no zero member, so an uninitialised field of this type
    /// holds 0 and matches none of them.
    /// </summary>
    public enum J1939_TP_ConnectionAbortReasonEnum
    {
        connAbort_AlreadyHaveConn = 1,
        connAbort_NoResources = 2,
        connAbort_Timeout = 3,
        connAbort_NecekanyCTS = 4,
        connAbort_MaxRetransmit = 5
    }

    public enum J1939_TP_TypeOfTransportEnum { NOT_SET = 0, RTS_RECEIVE = 1, RTS_SEND = 2, BAM_RECEIVE = 3, BAM_SEND = 4, CM_MONITOR = 5 }

    /// <summary>
    /// Sixteen states numbered 0 to 15; mpt_idle is the zero value, so a new field of this type
    /// starts as mpt_idle.
    /// </summary>
    public enum J1939_TP_MultipacketStateEnum
    {
        mpt_idle = 0, 
        mpt_sentRTS = 1, 
        mpt_receivedRTS = 2,
        mpt_sentCTS_1 = 3, 
        mpt_sentCTS_2 = 4, 
        mpt_receivedCTS = 5, 
        mpt_sentPaket = 6, 
        mpt_receivedPacket = 7, 
        mpt_receivedPacketBAM = 8,
        mpt_holdConnection = 9,
        mpt_sentRequestToBAM = 10, 
        mpt_sentPacketBAM = 11, 
        mpt_receivedRequestToBAM = 12,
        mpt_transportError = 13, 
        mpt_endOfMessage = 14, 
        mpt_connectionAbort = 15
    }
}
