using System;
using System.Linq;

namespace Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess
{
    /// <summary>
    /// Request parameters shared by direct, spatial and SPN-space requests. Each subclass adds its
    /// own addressing fields on top of these.
    /// </summary>
    public class J1939_MA_MemoryAccessRequestProperties
    {
        /// <summary>
        /// Both enum fields start at their enum's zero value until assigned.
        /// </summary>
        private J1939_MA_ToolSessionStateEnum stateToSet;
        private J1939_MA_MemoryAccessCommandEnum commandToSet;
        /// <summary>
        /// Starts at 0, unlike the -1 defaults below, so an unassigned DataLength reads as zero
        /// bytes.
        /// </summary>
        private int dataLength;
        /// <summary>
        /// Length and Key_UserLevel stay -1 until the application assigns them.
        /// </summary>
        private int length = -1;
        private int keyUserLevel = -1;

        /// <summary>
        /// To be used by the Protocol stack to generate the command to the device
        /// </summary>
        internal J1939_MA_ToolSessionStateEnum StateToSet
        {
            get { return stateToSet; }
            set { stateToSet = value; }
        }

        /// <summary>
        /// To be prepared by from the application to generate the command to the device
        /// </summary>
        public J1939_MA_MemoryAccessCommandEnum CommandToSet
        {
            get { return commandToSet; }
            set { commandToSet = value; }
        }
        /// <summary>
        /// length of the data in bytes
        /// </summary>
        public int Length { get { return length; } set { length = value; } }
        /// <summary>
        /// total bytes to send or request.
        /// </summary>
        internal int DataLength { get { return dataLength; } set { dataLength = value; } }
        /// <summary>
        /// the key or user level to pass to the device. 
        /// </summary>
        public int Key_UserLevel { get { return keyUserLevel; } set { keyUserLevel = value; } }
    }

    /// <summary>
    /// Addresses memory by a single address, which stays -1 until set.
    /// </summary>
    public class J1939_MA_DirectAccessProperties : J1939_MA_MemoryAccessRequestProperties
    {
        private int memoryAddress = -1;
        /// <summary>
        /// memory address to refer. 
        /// </summary>
        public int MemoryAddress { get { return memoryAddress; } set { memoryAddress = value; } }
    }
    /// <summary>
    /// Addresses memory by space and object. Both IDs stay -1 until set.
    /// </summary>
    public class J1939_MA_SpacialAccessProperties : J1939_MA_MemoryAccessRequestProperties
    {
        private int spaceId = -1;
        private int objectId = -1;
        /// <summary>
        /// The space ID to refer within the operation
        /// </summary> 
        public int SpaceID { get { return spaceId; } set { spaceId = value; } }
        /// <summary>
        /// the Object ID to refer within the operation
        /// </summary>
        public int ObjectID { get { return objectId; } set { objectId = value; } }
    }
    public class J1939_MA_SPN_Space_AccessProperties : J1939_MA_MemoryAccessRequestProperties
    {
        /// <summary>
        /// Stays -1 until assigned.
        /// </summary>
        private int spnSpace = -1;
        /// <summary>
        /// the memory space ID to be used. If filled will overwrite the default SPN Space.
        /// </summary>
        public int SPN_Space { get { return spnSpace; } set { spnSpace = value; } }
    }
    /// <summary>
    /// Base progress data. Position and Count start at 0, while the identifiers in the subclasses
    /// start at -1.
    /// </summary>
    public class J1939_MA_ProgressProperties
    {
        private int position;
        private int count;
        /// <summary>
        /// Value that determines that progress of the operation
        /// </summary>
        public int Position { get { return position; } set { position = value; } }
        /// <summary>
        /// total operation to perform. i.e. Length
        /// </summary>
        public int Count { get { return count; } set { count = value; } }
    }

    /// <summary>
    /// Parameters for progress events and methods related to the process and status of direct access operations
    /// </summary>
    public class J1939_MA_ProgressProperties_DirectAccess : J1939_MA_ProgressProperties
    {
        private int memoryAddress = -1;
        /// <summary>
        /// Memory address related to the current progress.
        /// </summary>
        public int MemoryAddress { get { return memoryAddress; } set { memoryAddress = value; } }
    }
    /// <summary>
    /// Parameters for progress events and methods related to the process and status of spatial access operations
    /// </summary>
    public class J1939_MA_ProgressProperties_Spacial : J1939_MA_ProgressProperties
    {
        private int spaceId = -1;
        private int objectId = -1;
        /// <summary>
        /// Memory space Id referred to the current progress.
        /// </summary>
        public int SpaceID { get { return spaceId; } set { spaceId = value; } }
        /// <summary>
        /// Object ID related to the current progress.
        /// </summary>
        public int ObjectID { get { return objectId; } set { objectId = value; } }
    }
    /// <summary>
    /// Parameters for progress events and methods related to the process and status of memory access by using SPN as memory addresses and Space ID as defaut.
    /// </summary>
    public class J1939_MA_ProgressProperties_SPN_Space : J1939_MA_ProgressProperties
    {
        /// <summary>
        /// Stays -1 until the processed SPN number is assigned.
        /// </summary>
        private int spnNumber = -1;

        /// <summary>
        /// The initializer boxes the int -1, so SPN_value is not null by default. Test the unset
        /// state with Equals(-1), since == on object compares references.
        /// </summary>
        private object spnValue = -1;
        /// <summary>
        /// The SPN number that us being processed.
        /// </summary>
        public int SPN_number { get { return spnNumber; } set { spnNumber = value; } }
        
        /// <summary>
        /// The value of the SPN in the position given in the case of reading the device
        /// </summary>
        public object SPN_value { get { return spnValue; } set { spnValue = value; } }
    }


    /// <summary>
    /// Set of properties to reprensent the status/progress of the process.
    /// </summary>
    public class J1939_MA_ResponseProperties
    {
        /// <summary>
        /// Enum fields start at their zero value, and DataLength starts at 0.
        /// </summary>
        private J1939_MA_DeviceSessionStateEnum stateToSet;
        private J1939_MA_MemoryAccessStatusEnum statusToSet;
        private int dataLength;
        private int length = -1;
        /// <summary>
        /// Error_EDC, EDCP_Ext and Seed stay -1 until a response assigns them.
        /// </summary>
        private int errorEdc = -1;
        private int edcpExt = -1;
        private int seed = -1;

        /// <summary>
        /// To be used by the Protocol stack to generate the command to the device
        /// </summary>
        internal J1939_MA_DeviceSessionStateEnum StateToSet
        {
            get { return stateToSet; }
            set { stateToSet = value; }
        }

        /// <summary>
        /// To be prepared by from the application to generate the command to the device
        /// </summary>
        public J1939_MA_MemoryAccessStatusEnum StatusToSet
        {
            get { return statusToSet; }
            set { statusToSet = value; }
        }
        /// <summary>
        /// length of the data in bytes
        /// </summary>
        public int Length { get { return length; } set { length = value; } }
        /// <summary>
        /// total bytes to send or request.
        /// </summary>
        internal int DataLength { get { return dataLength; } set { dataLength = value; } }
        /// <summary>
        /// Represents the byte in which the EDC validation has been stopped.
        /// </summary>
        public int Error_EDC { get { return errorEdc; } set { errorEdc = value; } }
        /// <summary>
        /// Expected CRCK to receive to terminate operation
        /// </summary>
        public int EDCP_Ext { get { return edcpExt; } set { edcpExt = value; } }
        /// <summary>
        /// Security seed to use in case of response in security mode
        /// </summary>
        public int Seed { get { return seed; } set { seed = value; } }
    }
}
