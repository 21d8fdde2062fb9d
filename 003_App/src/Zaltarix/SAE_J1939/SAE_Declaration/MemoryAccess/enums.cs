/*
 * Memory-access enumerations for message kinds, tool and device roles, acknowledgement codes,
 * per-side session states, command codes, access modes, security requirements, status codes,
 * results and error-indicator purposes. Members with explicit values can be cast to their numeric
 * codes. The others number from zero in declaration order, so inserting a member renumbers every
 * member after it.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess
{
    public enum J1939_MA_RequestResponseEnum 
    { 
        REQUEST,REQUEST_2,MEMORY_ACCESS_REQUEST, 
        RESPONSE_TO_REQUEST, RESPONSE_TO_REQUEST_2, RESPONSE_TO_MEMORY_ACCESS_REQUEST,
        ACKNOWLEDGMENT,NOT_SET 
    };  
    
    public enum J1939_MA_ToolOrDeviceEnum 
    { 
        Tool = 0x00, 
        Device = 0x01, 
        NotSet = 0x02 
    };

    public enum J1939_MA_AcknowledgementEnum
    {
        PositiveAcknowledgement = 0x00,
        NegativeAcknowledgement = 0x01,
        AccessDenied = 0x02,
        CannotRespond = 0x03,
        NotSet = 0x04
    }

    /// <summary>
    /// Tool-side session progress. The device enum below uses matching names but adds its own steps
    /// such as SecurityLevelOpen, so the ordinals drift: OpCompletedWasSent is 5 here but 6 in the
    /// device enum, and the two cannot be cast into each other.
    /// </summary>
    public enum J1939_MA_ToolSessionStateEnum
    {
        Start,
        BusyWasReceived,
        ProceedWasReceived,
        SeedWasReceived,
        KeyWasSent,
        OpCompletedWasSent,
        OpCompletedWasReceived,
        TransferCompleted,
        ReceivingDataStarted,
        SendingDataStarted,
        ReceivingDataFinished,
        SendingDataFinished,
        RequestWasSent,
        Completed
    }

    public enum J1939_MA_DeviceSessionStateEnum
    {
        Start,
        BusyWasSent,
        ProceedWasSent,
        SeedWasSent,
        KeyWasReceived,
        SecurityLevelOpen,
        OpCompletedWasSent,
        OpCompletedWasReceived,
        TransferCompleted,
        ReceivingDataStarted,
        SendingDataStarted,
        RequestWasReceived,
        ReceivingDataFinished,
        SendingDataFinished,
        Completed
    }

    public enum J1939_MA_MemoryAccessCommandEnum
    {
        None = 0x00,
        Erase = 0x01,
        Read = 0x02,
        Write = 0x03,
        StatusRequest = 0x04,
        OperationCompleted = 0x05,
        OperationFailed = 0x06,
        BootLoad = 0x07,
        EDCPGeneration = 0x08
    }

    public enum J1939_MA_MemoryAccessModeEnum
    {
        Direct = 0x00,
        Spacial = 0x01,
        SPN_Space = 0x02
    }

    public enum J1939_MA_MemoryAccessSecurityEnum
    {
        Denied = 0x00,
        NotRequired = 0x01,
        StillOpen = 0x02,
        RequiredShortKey = 0x03,
        RequiredLongKey = 0x04
    }

    /// <summary>
    /// Because 2 and 3 have no member, a received status of 2 casts to a value that matches no name
    /// and that Enum.IsDefined rejects.
    /// </summary>
    public enum J1939_MA_MemoryAccessStatusEnum
    {
        Proceed = 0x00,
        Busy = 0x01,
        //2, 3 - reserved for  SAE
        OperationCompleted = 0x04,
        OperationFailed = 0x05,
        Wait = 0x06
    }

    /// <summary>
    /// NoError is 0, so default(J1939_MA_ResultsEnum) reads as success.
    /// </summary>
    public enum J1939_MA_ResultsEnum
    {
        NoError,
        MAR_DataCannotBeNull,
        Tool_NotReceivesRequests,
        DeviceIsBusy,
        ConditionsNotMatch,
        Device_NotReceiveResponses,
        NoDataAvalilable
    }

    public enum J1939_MA_ErrorIndicatorPurposeEnum
    {
        IsBusy,
        OperationCompleted
    }
}
