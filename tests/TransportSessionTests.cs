using System.Collections.Generic;
using System.Linq;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Tests
{
    /// <summary>
    /// J1939-21 transfers driven through TransportSession directly. PGN 0xFECA throughout.
    /// </summary>
    public class TransportSessionTests
    {
        private static readonly byte[] Message = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();

        private readonly List<CAN_MessageEventArgs> frames = new List<CAN_MessageEventArgs>();
        private readonly List<J1939_TP_MultipacketStateEnum> statuses = new List<J1939_TP_MultipacketStateEnum>();

        private TransportSession Open(byte sa, byte? da, byte[] data = null)
        {
            TransportSession session = new TransportSession();
            session.TP_Source = new SAE_Item_Data_Base { SourceAddress = sa, DestinationAddress = da, PGN_Number = 0xFECA, Data = data };
            session.CanMessage += e => frames.Add(e);
            session.StatusChanged += e => statuses.Add(e.Status);
            return session;
        }

        /// <summary>
        /// DT packet <paramref name="seq"/> of Message, padded with 0xFF.
        /// </summary>
        private static byte[] Dt(int seq)
        {
            byte[] dt = Enumerable.Repeat((byte)0xFF, 8).ToArray();
            dt[0] = (byte)seq;
            for (int i = 0; i < 7 && (seq - 1) * 7 + i < Message.Length; i++)
                dt[i + 1] = Message[(seq - 1) * 7 + i];
            return dt;
        }

        [Fact]
        public void Bam_receive_fills_data_in_three_packets()
        {
            TransportSession session = Open(0x10, 255);

            session.ProcessBroadcastAnnounce(new byte[] { 0x20, 20, 0, 3, 0xFF, 0xCA, 0xFE, 0 });
            for (int seq = 1; seq <= 3; seq++)
                session.ProcessDataPacket(Dt(seq));

            Assert.Equal(Message, session.TP_Source.Data);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, statuses.Last());
            Assert.Empty(frames);
        }

        [Fact]
        public void Rts_send_answers_cts_with_packets_and_ends_on_ack()
        {
            TransportSession session = Open(0x20, 0x30, Message);

            session.StartSendRts(0, 20);
            Assert.Equal(0x1CEC3020u, frames[0].ID);
            Assert.Equal(new byte[] { 0x10, 20, 0, 3, 0xFF, 0xCA, 0xFE, 0 }, frames[0].Data);

            session.ProcessClearToSend(new byte[] { 0x11, 3, 1, 0xFF, 0xFF, 0xCA, 0xFE, 0 });
            Assert.Equal(new uint[] { 0x1CEB3020, 0x1CEB3020, 0x1CEB3020 }, frames.Skip(1).Select(f => f.ID));
            Assert.Equal(new[] { Dt(1), Dt(2), Dt(3) }, frames.Skip(1).Select(f => f.Data));
            Assert.Equal(new byte[] { 3, 15, 16, 17, 18, 19, 20, 0xFF }, frames[3].Data);

            session.EndOfMessageAcknowledged();
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, statuses.Last());
            Assert.False(session.IsBusy);
        }

        [Fact]
        public void Rts_receive_sends_cts_then_ack_after_last_packet()
        {
            TransportSession session = Open(0x10, 0x20);

            session.ProcessRequestToSend(new byte[] { 0x10, 20, 0, 3, 0xFF, 0xCA, 0xFE, 0 });
            Assert.Equal(0x1CEC1020u, frames[0].ID);
            Assert.Equal(new byte[] { 0x11, 3, 1, 0xFF, 0xFF, 0xCA, 0xFE, 0 }, frames[0].Data);

            for (int seq = 1; seq <= 3; seq++)
                session.ProcessDataPacket(Dt(seq));
            Assert.Equal(2, frames.Count);
            Assert.Equal(0x1CEC1020u, frames[1].ID);
            Assert.Equal(new byte[] { 0x13, 20, 0, 3, 0xFF, 0xCA, 0xFE, 0 }, frames[1].Data);
            Assert.Equal(Message, session.TP_Source.Data);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, statuses.Last());
        }

        [Fact]
        public void Sender_waiting_for_cts_past_T2_aborts()
        {
            ushort t2 = new J1939_TP_StandardTimeoutsClass().MPT_T2;
            TransportSession session = Open(0x20, 0x30, Message);
            session.CurrentTime = 1000;
            session.StartSendRts(0, 20);

            session.CurrentTime = 1000UL + t2;
            Assert.True(session.IsBusy);

            session.CurrentTime = 1000UL + t2 + 1;
            Assert.Equal(0x1CEC3020u, frames.Last().ID);
            Assert.Equal(new byte[] { 0xFF, 3, 0xFF, 0xFF, 0xFF, 0xCA, 0xFE, 0 }, frames.Last().Data);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_connectionAbort, statuses.Last());
            Assert.False(session.IsBusy);
        }

        [Fact]
        public void Bam_send_paces_packets_at_least_50_ms_apart()
        {
            TransportSession session = Open(0x20, null, Message);
            List<ulong> sentAt = new List<ulong>();
            session.CanMessage += e => sentAt.Add(session.CurrentTime);

            session.StartSendBam(0, 20);
            for (ulong t = 10; t <= 300; t += 10)
                session.CurrentTime = t;

            Assert.Equal(new ulong[] { 0, 50, 100, 150 }, sentAt);
            Assert.Equal(new uint[] { 0x1CECFF20, 0x1CEBFF20, 0x1CEBFF20, 0x1CEBFF20 }, frames.Select(f => f.ID));
            Assert.Equal(new byte[] { 0x20, 20, 0, 3, 0xFF, 0xCA, 0xFE, 0 }, frames[0].Data);
            Assert.Equal(Dt(3), frames[3].Data);
            Assert.Equal(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, statuses.Last());
        }
    }
}
