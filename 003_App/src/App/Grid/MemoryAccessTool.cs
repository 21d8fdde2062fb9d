using System;
using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// The tool side of memory access: sends DM14 requests and runs read and write sessions
    /// against a device (key on a seed, data by DM16), reporting each DM15 it gets.
    /// </summary>
    internal class MemoryAccessTool : MemoryAccessEngine, I_MemoryAccess_Tool
    {
        internal MemoryAccessTool(Ecu transmitter, PgnFilter filter)
            : base(transmitter, filter)
        {
        }

        public event J1939_MA_RQ_R_ItemEventHandler MA_RequestSent;
        public event J1939_MA_RQ_R_ItemEventHandler MA_ResponseReceived;
        public event J1939_MA_GetKeyEventHandler MA_GetKey;
        public event J1939_MA_GetTransportDataEventHandler MA_GetData_WriteCommand;

        public SAE_Items_RQ_RESP_Collection MA_RQ_R_Items
        {
            get { return this.rqRItems; }
        }

        public SAE_Items_RQ_RESP_Collection MA_RQ_R_Sessions
        {
            get { return this.rqRSessions; }
        }

        public Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties> MA_DisplayProgress_WriteCommand { get; set; }

        public Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties, object> MA_ProcessData_ReadCommand { get; set; }

        /// <summary>
        /// Sends one DM14 built from props: a direct address (its top byte as extension), a space
        /// and object, or an SPN space; length and key or user level as given (0xFFFF when unset).
        /// </summary>
        public SAE_Item_MA_Request SendMemoryAccessRequest(byte device_address, J1939_MA_MemoryAccessRequestProperties props)
        {
            bool spatial = false;
            int pointer = 0;
            int extension = 0;
            J1939_MA_DirectAccessProperties direct = props as J1939_MA_DirectAccessProperties;
            J1939_MA_SpacialAccessProperties space = props as J1939_MA_SpacialAccessProperties;
            J1939_MA_SPN_Space_AccessProperties spnSpace = props as J1939_MA_SPN_Space_AccessProperties;
            if (direct != null)
            {
                pointer = direct.MemoryAddress & 0xFFFFFF;
                extension = direct.MemoryAddress >> 24 & 0xFF;
            }
            else if (space != null)
            {
                spatial = true;
                pointer = space.ObjectID;
                extension = space.SpaceID;
            }
            else if (spnSpace != null)
            {
                spatial = true;
                extension = spnSpace.SPN_Space;
            }
            int length = props.Length > -1 ? props.Length : props.DataLength;
            int key = props.Key_UserLevel > -1 ? props.Key_UserLevel : 0xFFFF;
            this.SendRequest(device_address, props.CommandToSet, length, spatial, pointer, extension, key);
            return this.AddRequest(device_address, props.CommandToSet);
        }

        /// <summary>
        /// Opens a write session: specifications are the address (Direct), the space and object
        /// (Spacial) or the first SPN and optionally its space (SPN_Space). The data goes out once
        /// the device lets it proceed: data_object as bytes, or as SPN values in SPN-space mode,
        /// unless the MA_GetData_WriteCommand handler gives other data.
        /// </summary>
        public SAE_Item_MA_RequestSession StartMemoryAccessRequestSession_Write(J1939_MA_MemoryAccessModeEnum accessType, byte device_address, int userLevel, int[] specifications, int data_length, object data_object)
        {
            return this.StartSession(J1939_MA_MemoryAccessCommandEnum.Write, accessType, device_address, userLevel, specifications, data_length, data_object);
        }

        public SAE_Item_MA_RequestSession StartMemoryAccessRequestSession_Read(J1939_MA_MemoryAccessModeEnum accessType, byte device_address, int userLevel, int[] specifications, int dataLength)
        {
            return this.StartSession(J1939_MA_MemoryAccessCommandEnum.Read, accessType, device_address, userLevel, specifications, dataLength, null);
        }

        private SAE_Item_MA_RequestSession StartSession(J1939_MA_MemoryAccessCommandEnum command, J1939_MA_MemoryAccessModeEnum mode, byte device, int userLevel, int[] specifications, int length, object data)
        {
            SessionState state = new SessionState() { Command = command, Mode = mode, Length = length, Key = userLevel, Data = data };
            switch (mode)
            {
                case J1939_MA_MemoryAccessModeEnum.Spacial:
                    state.Extension = specifications[0];
                    state.Pointer = specifications[1];
                    break;
                case J1939_MA_MemoryAccessModeEnum.SPN_Space:
                    state.Pointer = specifications[0];
                    state.Extension = specifications.Length > 1 ? specifications[1] : 0;
                    break;
                default:
                    state.Pointer = specifications[0] & 0xFFFFFF;
                    state.Extension = specifications[0] >> 24 & 0xFF;
                    break;
            }
            SAE_Item_MA_RequestSession session = new SAE_Item_MA_RequestSession()
            {
                SourceAddress = this.OwnAddress,
                DestinationAddress = device,
                ToolAddress = this.OwnAddress,
                DeviceAddress = device,
                ToolOrDeviceMode = J1939_MA_ToolOrDeviceEnum.Tool,
                IsActive = true
            };
            this.MA_RQ_R_Sessions.AddItem(session);
            this.states[session] = state;
            session.BaseRequest = this.Request(device, state, command, state.Key);
            return session;
        }

        private SAE_Item_MA_Request Request(byte device, SessionState state, J1939_MA_MemoryAccessCommandEnum command, int key)
        {
            this.SendRequest(device, command, state.Length, state.Mode != J1939_MA_MemoryAccessModeEnum.Direct, state.Pointer, state.Extension, key);
            return this.AddRequest(device, command);
        }

        private SAE_Item_MA_Request AddRequest(byte device, J1939_MA_MemoryAccessCommandEnum command)
        {
            SAE_Item_MA_Request item = new SAE_Item_MA_Request() { Command = command, SourceAddress = this.OwnAddress, DestinationAddress = device };
            this.MA_RQ_R_Items.AddItem(item);
            this.MA_RequestSent?.Invoke(new J1939_MA_RQ_R_ItemEventArgs { RQ_R_Type = J1939_MA_RequestResponseEnum.MEMORY_ACCESS_REQUEST, RQ_R_Item = item });
            return item;
        }

        /// <summary>
        /// A DM15 from the device sa. In the session with it: Proceed with a seed asks for the key
        /// and repeats the request with it; Proceed then sends the data of a write (a read waits
        /// for its DM16); Operation Completed or Failed ends the session; Busy waits.
        /// </summary>
        internal void ProcessResponse(byte sa, byte[] data)
        {
            SAE_Item_MA_Response response = new SAE_Item_MA_Response() { SourceAddress = sa, DestinationAddress = this.OwnAddress };
            this.MA_RQ_R_Items.AddItem(response);
            this.MA_ResponseReceived?.Invoke(new J1939_MA_RQ_R_ItemEventArgs { RQ_R_Type = J1939_MA_RequestResponseEnum.RESPONSE_TO_MEMORY_ACCESS_REQUEST, RQ_R_Item = response });

            SAE_Item_MA_RequestSession session = this.MA_RQ_R_Sessions[this.OwnAddress, sa, J1939_MA_ToolOrDeviceEnum.Tool, true];
            if (session == null)
            {
                return;
            }
            SessionState state = this.states[session];
            int seed = data[6] | data[7] << 8;
            switch ((J1939_MA_MemoryAccessStatusEnum)(data[1] >> 1 & 0x07))
            {
                case J1939_MA_MemoryAccessStatusEnum.Proceed:
                    if (seed != 0xFFFF && !state.KeyPending)
                    {
                        state.KeyPending = true;
                        this.Request(sa, state, state.Command, this.GetKey(session, seed));
                    }
                    else if (state.Command == J1939_MA_MemoryAccessCommandEnum.Write)
                    {
                        this.SendWriteData(sa, session, state);
                    }
                    break;
                case J1939_MA_MemoryAccessStatusEnum.OperationCompleted:
                case J1939_MA_MemoryAccessStatusEnum.OperationFailed:
                    this.EndSession(session);
                    break;
            }
        }

        /// <summary>
        /// A DM18 seed from the device sa is answered with a DM18 key.
        /// </summary>
        internal void ProcessSecurity(byte sa, byte[] data)
        {
            SAE_Item_MA_RequestSession session = this.MA_RQ_R_Sessions[this.OwnAddress, sa, J1939_MA_ToolOrDeviceEnum.Tool, true];
            if (session == null || (data[1] & 0x0F) != 0)
            {
                return;
            }
            this.states[session].KeyPending = true;
            this.SendSecurity(sa, 1, this.GetKey(session, data[2] | data[3] << 8 | data[4] << 16 | data[5] << 24));
        }

        /// <summary>
        /// The DM16 of a read from the device sa: handed over (as SPN values in SPN-space mode),
        /// then the session is closed with an Operation Completed request.
        /// </summary>
        internal void ProcessData(byte sa, byte[] data)
        {
            SAE_Item_MA_RequestSession session = this.MA_RQ_R_Sessions.FindSession_TP(sa, this.OwnAddress);
            if (session == null || session.ToolOrDeviceMode != J1939_MA_ToolOrDeviceEnum.Tool)
            {
                return;
            }
            SessionState state = this.states[session];
            byte[] bytes = ReadData(data);
            object result = bytes;
            if (state.Mode == J1939_MA_MemoryAccessModeEnum.SPN_Space)
            {
                result = this.DecodeValues(state.Pointer, state.Length, bytes);
            }
            this.MA_ProcessData_ReadCommand?.Invoke(state.Mode, this.OwnAddress, sa, Progress(state, bytes.Length), result);
            this.Request(sa, state, J1939_MA_MemoryAccessCommandEnum.OperationCompleted, 0xFFFF);
            this.EndSession(session);
        }

        private int GetKey(SAE_Item_MA_RequestSession session, int seed)
        {
            J1939_MA_GetKeyEventArgs e = new J1939_MA_GetKeyEventArgs() { Request = session.BaseRequest, Seed = seed };
            this.MA_GetKey?.Invoke(e);
            return e.Key;
        }

        private void SendWriteData(byte device, SAE_Item_MA_RequestSession session, SessionState state)
        {
            J1939_MA_GetTransportDataEventArgs e = new J1939_MA_GetTransportDataEventArgs()
            {
                Request = session.BaseRequest,
                TransportDataBytes = state.Data as byte[],
                TransportDataValues = state.Data as List<object>
            };
            this.MA_GetData_WriteCommand?.Invoke(e);
            byte[] bytes = e.TransportDataBytes;
            if (state.Mode == J1939_MA_MemoryAccessModeEnum.SPN_Space && e.TransportDataValues != null)
            {
                bytes = this.EncodeValues(state.Pointer, e.TransportDataValues);
            }
            bytes = bytes ?? new byte[0];
            this.SendData(device, bytes);
            this.MA_DisplayProgress_WriteCommand?.Invoke(state.Mode, this.OwnAddress, device, Progress(state, bytes.Length));
        }
    }
}
