using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// What the memory-access tool and device share: their sessions' state and the J1939-73
    /// frames DM14 (request), DM15 (response), DM16 (binary data, over TP when longer than 7
    /// bytes) and DM18 (data security), sent from the node's transmitter.
    /// </summary>
    internal abstract class MemoryAccessEngine
    {
        protected readonly Ecu transmitter;
        protected readonly PgnFilter filter;
        protected readonly Dictionary<SAE_Item_MA_RequestSession, SessionState> states = new Dictionary<SAE_Item_MA_RequestSession, SessionState>();
        protected readonly SAE_Items_RQ_RESP_Collection rqRItems = new SAE_Items_RQ_RESP_Collection();
        protected readonly SAE_Items_RQ_RESP_Collection rqRSessions = new SAE_Items_RQ_RESP_Collection();

        protected MemoryAccessEngine(Ecu transmitter, PgnFilter filter)
        {
            this.transmitter = transmitter;
            this.filter = filter;
        }

        /// <summary>
        /// The most data bytes one DM16 carries; 1785 is the most J1939 transport takes.
        /// </summary>
        public int MaxTransportProtocolLength { get; set; } = 1785;

        protected byte OwnAddress
        {
            get { return this.transmitter.source_address; }
        }

        /// <summary>
        /// What a session needs beyond its item: the command, where it points, how much, the data
        /// to write, and where the key exchange stands.
        /// </summary>
        protected class SessionState
        {
            internal J1939_MA_MemoryAccessCommandEnum Command;
            internal J1939_MA_MemoryAccessModeEnum Mode;
            internal int Pointer;
            internal int Extension;
            internal int Length;
            internal int Key;
            internal object Data;
            internal bool KeyPending;
        }

        /// <summary>
        /// Progress of a session in the form of its mode. Position and Count are in bytes.
        /// </summary>
        protected static J1939_MA_ProgressProperties Progress(SessionState state, int position)
        {
            J1939_MA_ProgressProperties progress;
            switch (state.Mode)
            {
                case J1939_MA_MemoryAccessModeEnum.Spacial:
                    progress = new J1939_MA_ProgressProperties_Spacial() { SpaceID = state.Extension, ObjectID = state.Pointer };
                    break;
                case J1939_MA_MemoryAccessModeEnum.SPN_Space:
                    progress = new J1939_MA_ProgressProperties_SPN_Space() { SPN_number = state.Pointer };
                    break;
                default:
                    progress = new J1939_MA_ProgressProperties_DirectAccess() { MemoryAddress = state.Pointer | state.Extension << 24 };
                    break;
            }
            progress.Position = position;
            progress.Count = state.Length;
            return progress;
        }

        /// <summary>
        /// DM14: length in byte 0 and bits 7-5 of byte 1, pointer type in bit 4 (1 spatial), the
        /// command code (the enum less one) in bits 3-1, pointer in bytes 2-4, extension in byte
        /// 5, key or user level in bytes 6-7.
        /// </summary>
        protected void SendRequest(byte da, J1939_MA_MemoryAccessCommandEnum command, int length, bool spatial, int pointer, int extension, int key)
        {
            byte[] data = new byte[8];
            data[0] = (byte)length;
            data[1] = (byte)((length >> 8 & 0x07) << 5 | (spatial ? 0x10 : 0) | ((int)command - 1 & 0x07) << 1 | 0x01);
            data[2] = (byte)pointer;
            data[3] = (byte)(pointer >> 8);
            data[4] = (byte)(pointer >> 16);
            data[5] = (byte)extension;
            data[6] = (byte)key;
            data[7] = (byte)(key >> 8);
            this.transmitter.Send_PGN(SAE_J1939_Defines.STANDARD_MEMORY_ACCESS_REQUEST, data, da, false, false);
        }

        /// <summary>
        /// DM15: the number allowed in byte 0 and bits 7-5 of byte 1, status in bits 3-1, EDC in
        /// bytes 2-4, EDCP extension in byte 5, seed in bytes 6-7. -1 fields go out as all ones
        /// ("none").
        /// </summary>
        protected void SendResponse(byte da, J1939_MA_MemoryAccessStatusEnum status, int length, int edc, int edcpExtension, int seed)
        {
            byte[] data = new byte[8];
            data[0] = (byte)length;
            data[1] = (byte)((length >> 8 & 0x07) << 5 | 0x10 | ((int)status & 0x07) << 1 | 0x01);
            data[2] = (byte)edc;
            data[3] = (byte)(edc >> 8);
            data[4] = (byte)(edc >> 16);
            data[5] = (byte)edcpExtension;
            data[6] = (byte)seed;
            data[7] = (byte)(seed >> 8);
            this.transmitter.Send_PGN(SAE_J1939_Defines.STANDARD_MEMORY_ACCESS_RESPONSE, data, da, false, false);
        }

        /// <summary>
        /// DM16: the byte count (255 from 255 bytes on) and the bytes, at most
        /// MaxTransportProtocolLength of them; padded with 0xFF to 8.
        /// </summary>
        protected void SendData(byte da, byte[] bytes)
        {
            int count = System.Math.Min(bytes.Length, this.MaxTransportProtocolLength);
            byte[] data = new byte[System.Math.Max(8, count + 1)];
            data[0] = (byte)System.Math.Min(count, 255);
            for (int i = 1; i < data.Length; i++)
            {
                data[i] = i <= count ? bytes[i - 1] : (byte)0xFF;
            }
            this.transmitter.Send_PGN(SAE_J1939_Defines.STANDARD_BINARY_DATA_TRANSFER, data, da, false, false);
        }

        /// <summary>
        /// DM18 with a long seed (type 0, from the device) or key (type 1, from the tool): length
        /// 4 in byte 0, the type in bits 3-0 of byte 1, the value in bytes 2-5.
        /// </summary>
        protected void SendSecurity(byte da, byte type, int value)
        {
            byte[] data = new byte[] { 4, type, (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24), 0xFF, 0xFF };
            this.transmitter.Send_PGN(SAE_J1939_Defines.STANDARD_DATA_SECURITY, data, da, false, false);
        }

        protected static int ReadLength(byte[] data)
        {
            return data[0] | (data[1] >> 5) << 8;
        }

        protected static int Read24(byte[] data, int index)
        {
            return data[index] | data[index + 1] << 8 | data[index + 2] << 16;
        }

        /// <summary>
        /// The bytes of a DM16: a single frame holds byte 0 of them; a transported one all that
        /// follow byte 0.
        /// </summary>
        protected static byte[] ReadData(byte[] data)
        {
            int count = data.Length > 8 ? data.Length - 1 : System.Math.Min((int)data[0], data.Length - 1);
            byte[] bytes = new byte[count];
            System.Array.Copy(data, 1, bytes, 0, count);
            return bytes;
        }

        /// <summary>
        /// Values of consecutive SPNs from startSpn on, packed by SpnEntryList.
        /// </summary>
        protected byte[] EncodeValues(int startSpn, List<object> values)
        {
            return SpnEntryList.Encode(SpnEntryList.Create(this.filter, (uint)startSpn, values.Count, values));
        }

        /// <summary>
        /// The values of spnCount consecutive SPNs from startSpn on, read from bytes as far as they
        /// reach.
        /// </summary>
        protected List<object> DecodeValues(int startSpn, int spnCount, byte[] bytes)
        {
            SpnEntryList list = SpnEntryList.Create(this.filter, (uint)startSpn, spnCount, null);
            List<object> values = new List<object>();
            int index;
            while ((index = list.ProcessNextValue(bytes, bytes.Length)) > -1)
            {
                values.Add(list[index].Value);
            }
            return values;
        }

        protected void EndSession(SAE_Item_MA_RequestSession session)
        {
            session.IsActive = false;
            this.states.Remove(session);
        }
    }
}
