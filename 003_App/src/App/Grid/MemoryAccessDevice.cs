/*
 * Answers a tool's memory access requests as the device and keeps one active session at a time.
 * ProcessRequest logs each DM14, opens a session with its SessionState in states, then asks
 * GetSecurityLevel whether to deny, demand a key or proceed. Keys come back either in a later DM14
 * or through ProcessSecurity as a DM18, and CheckKey turns the handler's answer into Proceed or
 * Fail. Proceed answers a read with its data at once, leaves a write open for ProcessData, and
 * completes any other command directly. Every response goes through SendMemoryAccessResponse, so
 * each is logged in RQ_R_Items and raises ResponseSent, and every ending path calls EndSession.
 */
using System;
using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// The device side of memory access: answers DM14 requests with DM15 responses, one tool at a
    /// time, asks its handlers for the security level and checks keys (DM15 seed, or DM18 for a
    /// long key), sends the data of a read and takes the data of a write by DM16.
    /// </summary>
    internal class MemoryAccessDevice : MemoryAccessEngine, I_MemoryAccess_Device
    {
        internal MemoryAccessDevice(Ecu transmitter, PgnFilter filter)
            : base(transmitter, filter)
        {
        }

        public event J1939_MA_RQ_R_ItemEventHandler RequestReceived;
        public event J1939_MA_RQ_R_ItemEventHandler ResponseSent;
        /// <summary>
        /// Handlers are invoked synchronously with argument objects that the code reads back right
        /// after the call (Security, Seed, IsValid, the transport data), so a handler must fill
        /// those fields before it returns.
        /// </summary>
        public event J1939_MA_KeyIsValidEventHandler KeyIsValid;
        public event J1939_MA_GetSecurityLevelEventHandler GetSecurityLevel;
        public event J1939_MA_GetErrorIndicatorEventHandler GetErrorIndicator;
        public event J1939_MA_GetTransportDataEventHandler GetData_ReadCommand;

        public SAE_Items_RQ_RESP_Collection RQ_R_Items
        {
            get { return this.rqRItems; }
        }

        public SAE_Items_RQ_RESP_Collection RQ_R_Sessions
        {
            get { return this.rqRSessions; }
        }

        /// <summary>
        /// Called after a read's data is sent, with the mode, the tool address, this device's
        /// address and the progress built by Progress from the session state and the byte count.
        /// </summary>
        public Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties> DisplayProgress_ReadCommand { get; set; }

        /// <summary>
        /// Receives a write's data: the same first four arguments as DisplayProgress_ReadCommand,
        /// then the byte array read from the DM16.
        /// </summary>
        public Action<J1939_MA_MemoryAccessModeEnum, byte, byte, J1939_MA_ProgressProperties, object> ProcessData_WriteCommand { get; set; }

        /// <summary>
        /// Sends one DM15 to the tool from props (unset EDC, extension and seed as "none").
        /// </summary>
        public SAE_Item_MA_Response SendMemoryAccessResponse(byte toolAddress, J1939_MA_ResponseProperties props)
        {
            // A Length above -1 wins over DataLength: Length -1 with DataLength 8 sends 8, while
            // Length 0 sends 0.
            this.SendResponse(toolAddress, props.StatusToSet, props.Length > -1 ? props.Length : props.DataLength, props.Error_EDC, props.EDCP_Ext, props.Seed);
            // The logged item holds only the two addresses, not the status or length that was
            // sent.
            SAE_Item_MA_Response item = new SAE_Item_MA_Response() { SourceAddress = this.OwnAddress, DestinationAddress = toolAddress };
            this.RQ_R_Items.AddItem(item);
            this.ResponseSent?.Invoke(new J1939_MA_RQ_R_ItemEventArgs { RQ_R_Type = J1939_MA_RequestResponseEnum.RESPONSE_TO_MEMORY_ACCESS_REQUEST, RQ_R_Item = item });
            return item;
        }

        /// <summary>
        /// A DM14 from the tool sa. In its open session it carries the key, or Operation Completed
        /// closing a read. Otherwise it opens a session, unless another tool has one (Busy); the
        /// security level then decides: Denied fails, a short key sends a seed with Proceed, a
        /// long key a DM18 seed, none proceeds.
        /// </summary>
        internal void ProcessRequest(byte sa, byte[] data)
        {
            // The command is bits 1 to 3 of byte 1 plus one: for data[1] = 0x05, (0x05 >> 1) &
            // 0x07 = 2, so the cast takes the value 3.
            J1939_MA_MemoryAccessCommandEnum command = (J1939_MA_MemoryAccessCommandEnum)((data[1] >> 1 & 0x07) + 1);
            SAE_Item_MA_Request request = new SAE_Item_MA_Request() { Command = command, SourceAddress = sa, DestinationAddress = this.OwnAddress };
            this.RQ_R_Items.AddItem(request);
            // Every DM14 is logged and reported before any check, including those later ignored or
            // answered Busy.
            this.RequestReceived?.Invoke(new J1939_MA_RQ_R_ItemEventArgs { RQ_R_Type = J1939_MA_RequestResponseEnum.MEMORY_ACCESS_REQUEST, RQ_R_Item = request });

            // Bytes 6 and 7 little-endian, so 0x34 then 0x12 give 0x1234; this is the key when a
            // session waits for one, and is otherwise kept in the new state.
            int key = data[6] | data[7] << 8;
            // An open session of this tool takes every later DM14 from it; anything other than
            // Operation Completed or an awaited key is dropped without an answer.
            SAE_Item_MA_RequestSession session = this.RQ_R_Sessions[sa, this.OwnAddress, J1939_MA_ToolOrDeviceEnum.Device, true];
            if (session != null)
            {
                if (command == J1939_MA_MemoryAccessCommandEnum.OperationCompleted)
                {
                    this.EndSession(session);
                }
                else if (this.states[session].KeyPending)
                {
                    // Only one key attempt is allowed, because CheckKey clears KeyPending before
                    // checking.
                    this.CheckKey(sa, session, key);
                }
                return;
            }
            // Without a session, completion and failure notices have nothing to close and are
            // ignored.
            if (command == J1939_MA_MemoryAccessCommandEnum.OperationCompleted || command == J1939_MA_MemoryAccessCommandEnum.OperationFailed)
            {
                return;
            }
            // Any active session, which must belong to another tool since this tool's session was
            // handled above, makes the device answer Busy; no session is created, so the tool can
            // ask again later.
            if (this.RQ_R_Sessions.SAE_ItemList.Exists(x => x.IsActive))
            {
                J1939_MA_Get_EDC_EDCP_EventArgs busy = this.ErrorIndicator(request, J1939_MA_ErrorIndicatorPurposeEnum.IsBusy);
                this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.Busy, Error_EDC = busy.Error_EDC, EDCP_Ext = busy.EDCP_Ext });
                return;
            }

            // Spacial mode when bit 0x10 of byte 1 is set, else Direct; the pointer is read by
            // Read24 from offset 2 and the extension is byte 5.
            SessionState state = new SessionState()
            {
                Command = command,
                Mode = (data[1] & 0x10) != 0 ? J1939_MA_MemoryAccessModeEnum.Spacial : J1939_MA_MemoryAccessModeEnum.Direct,
                Length = ReadLength(data),
                Pointer = Read24(data, 2),
                Extension = data[5],
                Key = key
            };
            session = new SAE_Item_MA_RequestSession()
            {
                SourceAddress = this.OwnAddress,
                DestinationAddress = sa,
                ToolAddress = sa,
                DeviceAddress = this.OwnAddress,
                ToolOrDeviceMode = J1939_MA_ToolOrDeviceEnum.Device,
                BaseRequest = request,
                IsActive = true
            };
            // Session and state are stored before the security handler runs, because Fail, Proceed
            // and CheckKey look the state up through states[session].
            this.RQ_R_Sessions.AddItem(session);
            this.states[session] = state;

            J1939_MA_GetSecurityLevelEventArgs security = new J1939_MA_GetSecurityLevelEventArgs() { Request = request, Length = state.Length };
            this.GetSecurityLevel?.Invoke(security);
            switch (security.Security)
            {
                case J1939_MA_MemoryAccessSecurityEnum.Denied:
                    this.Fail(sa, session);
                    break;
                case J1939_MA_MemoryAccessSecurityEnum.RequiredShortKey:
                    state.KeyPending = true;
                    // The short-key seed travels in the Proceed DM15, and the tool answers with
                    // its key in bytes 6 and 7 of a DM14.
                    this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.Proceed, Length = state.Length, Seed = security.Seed });
                    break;
                case J1939_MA_MemoryAccessSecurityEnum.RequiredLongKey:
                    state.KeyPending = true;
                    // The long-key seed goes out in a DM18 instead, and the key is expected back
                    // through ProcessSecurity.
                    this.SendSecurity(sa, 0, security.Seed);
                    break;
                default:
                    // Any level not matched above skips the key check.
                    this.Proceed(sa, session);
                    break;
            }
        }

        /// <summary>
        /// A DM18 key from the tool sa whose session waits for one.
        /// </summary>
        internal void ProcessSecurity(byte sa, byte[] data)
        {
            SAE_Item_MA_RequestSession session = this.RQ_R_Sessions[sa, this.OwnAddress, J1939_MA_ToolOrDeviceEnum.Device, true];
            // Acts only on this tool's open session that is waiting for a key, and only when the
            // low four bits of byte 1 equal 1; any other frame is ignored.
            if (session != null && this.states[session].KeyPending && (data[1] & 0x0F) == 1)
            {
                // The key is bytes 2 to 5 little-endian, so 78 56 34 12 gives 0x12345678.
                this.CheckKey(sa, session, data[2] | data[3] << 8 | data[4] << 16 | data[5] << 24);
            }
        }

        /// <summary>
        /// The DM16 of a write from the tool sa: handed over, then Operation Completed ends the
        /// session.
        /// </summary>
        internal void ProcessData(byte sa, byte[] data)
        {
            SAE_Item_MA_RequestSession session = this.RQ_R_Sessions.FindSession_TP(sa, this.OwnAddress);
            // The session is found through FindSession_TP, and one opened in tool mode is left
            // alone.
            if (session == null || session.ToolOrDeviceMode != J1939_MA_ToolOrDeviceEnum.Device)
            {
                return;
            }
            SessionState state = this.states[session];
            byte[] bytes = ReadData(data);
            // The write's bytes reach the handler before the device answers, and Operation
            // Completed follows whatever the handler does.
            this.ProcessData_WriteCommand?.Invoke(state.Mode, sa, this.OwnAddress, Progress(state, bytes.Length), bytes);
            J1939_MA_Get_EDC_EDCP_EventArgs done = this.ErrorIndicator(session.BaseRequest, J1939_MA_ErrorIndicatorPurposeEnum.OperationCompleted);
            this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.OperationCompleted, Error_EDC = done.Error_EDC, EDCP_Ext = done.EDCP_Ext });
            // Ending the session frees the device for the next tool's request.
            this.EndSession(session);
        }

        private void CheckKey(byte sa, SAE_Item_MA_RequestSession session, int key)
        {
            SessionState state = this.states[session];
            // Cleared before the check, so a repeated key in the same session is ignored; a wrong
            // key fails the session instead of asking again.
            state.KeyPending = false;
            J1939_MA_KeyIsValidEventArgs e = new J1939_MA_KeyIsValidEventArgs() { Request = session.BaseRequest, Key = key, Length = state.Length };
            this.KeyIsValid?.Invoke(e);
            if (e.IsValid)
            {
                this.Proceed(sa, session);
            }
            else
            {
                this.Fail(sa, session);
            }
        }

        /// <summary>
        /// A write is told to proceed and waits for its data; a read proceeds and gets its data
        /// from GetData_ReadCommand (bytes, or SPN values packed from the pointer's SPN on); other
        /// commands complete at once.
        /// </summary>
        private void Proceed(byte sa, SAE_Item_MA_RequestSession session)
        {
            SessionState state = this.states[session];
            // Commands other than Read and Write move no data and complete at once, with the error
            // indicator the handler supplies.
            if (state.Command != J1939_MA_MemoryAccessCommandEnum.Write && state.Command != J1939_MA_MemoryAccessCommandEnum.Read)
            {
                J1939_MA_Get_EDC_EDCP_EventArgs done = this.ErrorIndicator(session.BaseRequest, J1939_MA_ErrorIndicatorPurposeEnum.OperationCompleted);
                this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.OperationCompleted, Error_EDC = done.Error_EDC, EDCP_Ext = done.EDCP_Ext });
                this.EndSession(session);
                return;
            }
            // Proceed carries the requested length, not the length of the data sent afterwards.
            this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.Proceed, Length = state.Length });
            if (state.Command == J1939_MA_MemoryAccessCommandEnum.Read)
            {
                J1939_MA_GetTransportDataEventArgs e = new J1939_MA_GetTransportDataEventArgs() { Request = session.BaseRequest };
                this.GetData_ReadCommand?.Invoke(e);
                byte[] bytes = e.TransportDataBytes;
                // Raw bytes take priority; EncodeValues packs the values from the pointer on only
                // when no bytes were given.
                if (bytes == null && e.TransportDataValues != null)
                {
                    bytes = this.EncodeValues(state.Pointer, e.TransportDataValues);
                }
                // With neither bytes nor values, SendData still gets an empty array.
                bytes = bytes ?? new byte[0];
                // The read session stays open after this and is ended by the tool's Operation
                // Completed DM14 in ProcessRequest.
                this.SendData(sa, bytes);
                this.DisplayProgress_ReadCommand?.Invoke(state.Mode, sa, this.OwnAddress, Progress(state, bytes.Length));
            }
        }

        private void Fail(byte sa, SAE_Item_MA_RequestSession session)
        {
            // A failure carries no error code or extension.
            this.SendMemoryAccessResponse(sa, new J1939_MA_ResponseProperties() { StatusToSet = J1939_MA_MemoryAccessStatusEnum.OperationFailed });
            this.EndSession(session);
        }

        private J1939_MA_Get_EDC_EDCP_EventArgs ErrorIndicator(SAE_Item_MA_Request request, J1939_MA_ErrorIndicatorPurposeEnum purpose)
        {
            // GetErrorIndicator fills EDC and extension for the given purpose; with no handler the
            // arguments come back as created.
            J1939_MA_Get_EDC_EDCP_EventArgs e = new J1939_MA_Get_EDC_EDCP_EventArgs() { Request = request, Get_EDC_EDCP_Purpose = purpose };
            this.GetErrorIndicator?.Invoke(e);
            return e;
        }
    }
}
