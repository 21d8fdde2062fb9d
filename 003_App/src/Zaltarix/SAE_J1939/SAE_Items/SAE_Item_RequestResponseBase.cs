using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Base of the memory-access requests, responses and sessions.
    /// </summary>
    public class SAE_Item_RequestResponseBase : SAE_Item_Base
    {
    }

    /// <summary>
    /// A memory-access request (DM14) and the command it carries.
    /// </summary>
    public class SAE_Item_MA_Request : SAE_Item_RequestResponseBase
    {
        internal J1939_MA_MemoryAccessCommandEnum Command { get; set; }
    }

    /// <summary>
    /// A memory-access response (DM15).
    /// </summary>
    public class SAE_Item_MA_Response : SAE_Item_RequestResponseBase
    {
    }

    /// <summary>
    /// A memory-access session between a tool and a device, opened by its base request.
    /// </summary>
    public class SAE_Item_MA_RequestSession : SAE_Item_RequestResponseBase
    {
        internal byte ToolAddress { get; set; }
        internal byte? DeviceAddress { get; set; }
        internal J1939_MA_ToolOrDeviceEnum ToolOrDeviceMode { get; set; } = J1939_MA_ToolOrDeviceEnum.NotSet;
        internal SAE_Item_MA_Request BaseRequest { get; set; }
    }
}
