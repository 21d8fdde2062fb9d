using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Class<SAE_Items_RQ_RESP_Collection> : containing all the Sessions which establish communications between a Tool and a Device (only DM14/15/16)
    /// </summary>
    public class SAE_Items_RQ_RESP_Collection : SAE_Items_Collection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SAE_Items_RQ_RESP_Collection"/> class.
        /// </summary>
        public SAE_Items_RQ_RESP_Collection()
        {
        }



        /// <summary>
        /// Gets the <see cref="SAE_Item_MA_RequestSession"/> with the specified tool address.
        /// </summary>
        /// <value>
        /// The <see cref="SAE_Item_MA_RequestSession"/>.
        /// </value>
        /// <param name="toolAddress">The tool address.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <param name="type">The type.</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        /// <returns></returns>
        public SAE_Item_MA_RequestSession this[byte toolAddress, byte? deviceAddress, J1939_MA_ToolOrDeviceEnum type, bool isActive]
        {
            get
            {
                // Matches on all four keys at once; DeviceAddress is nullable, so a null argument
                // only finds sessions whose DeviceAddress is also null. When several sessions
                // match, the first in the list is returned; when none match, null.
                return this.SAE_ItemList.FirstOrDefault(ix => ix is SAE_Item_MA_RequestSession
                                                          && (ix as SAE_Item_MA_RequestSession).ToolAddress == toolAddress
                                                          && ((ix as SAE_Item_MA_RequestSession).DeviceAddress == deviceAddress)
                                                          && (ix as SAE_Item_MA_RequestSession).ToolOrDeviceMode == type
                                                          && (ix as SAE_Item_MA_RequestSession).IsActive == isActive
                                                          ) as SAE_Item_MA_RequestSession;
            }
        }

        /// <summary>
        /// Finds the session to be used for communication 
        /// </summary>
        /// <param name="sa">The sa.</param>
        /// <param name="da">The da.</param>
        /// <returns></returns>
        public SAE_Item_MA_RequestSession FindSession_TP(byte sa, byte da)
        {
            // Scans in list order and returns the first active session whose direction matches the
            // frame, so later duplicates are never reached.
            for (int i = 0; i < this.SAE_ItemList.Count; i++)
            {
                SAE_Item_MA_RequestSession ss = this.SAE_ItemList[i] as SAE_Item_MA_RequestSession;
                // Items that are not sessions, and inactive sessions, are skipped.
                if (ss != null && ss.IsActive == true)
                {
                    // For a Read the frame is expected to come from the device (sa) and go to the
                    // tool (da).
                    if (ss.BaseRequest.Command == J1939_MA_MemoryAccessCommandEnum.Read)
                    {
                        if (sa == ss.DeviceAddress)
                        {
                            if (da == ss.ToolAddress)
                            {
                                return ss;
                            }
                        }
                    }
                    else if (ss.BaseRequest.Command == J1939_MA_MemoryAccessCommandEnum.Write)
                    {
                        // For a Write the direction is reversed: the frame comes from the tool and
                        // goes to the device.
                        if (sa == ss.ToolAddress)
                        {
                            if (da == ss.DeviceAddress)
                            {
                                return ss;
                            }
                        }
                    }
                }
            }
            // Also reached when the only active sessions hold a command other than Read or Write.
            return null;
        }
    }
}
