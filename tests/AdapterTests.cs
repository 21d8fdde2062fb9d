/*
 * Tests for the CAN adapters that ZaltarixAdaptersComponent discovers or holds: two Kvaser
 * channels, the CanLab adapter, a virtual adapter and a local Probe subclass. Receive is the
 * shared harness: it subscribes to ReceivedMessage, runs a send action, polls until enough frames
 * arrive or a deadline passes, then unsubscribes. The tests cover discovery order, reopening on a
 * Bauds change, loopback only while open, Kvaser's extended-only receive, bit-rate codes, and
 * CanLab reopening under load.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using AdapterImplementations;
using Kvaser.CanLib;
using RenteRa;
using Xunit;

namespace Tests
{
    /// <summary>
    /// These run alone: the CanLab library acts on one selected adapter for the whole process, and a
    /// main window that other tests start probes it and moves that selection.
    /// </summary>
    [CollectionDefinition(nameof(AdapterTests), DisableParallelization = true)]
    [Collection(nameof(AdapterTests))]
    public class AdapterTests
    {
        /// <summary>
        /// Tests compare DataCAN against this whole array, so a received frame must carry exactly
        /// these eight bytes.
        /// </summary>
        static readonly byte[] OneToEight = { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>The CanLab stand-in's own query: the bit-rate code its last open was given.</summary>
        [System.Runtime.InteropServices.DllImport("X2CAN_3th_dll.dll")]
        static extern int X2CANStub_OpenedBitrate();

        /// <summary>Frames <paramref name="a"/> receives while <paramref name="send"/> runs and up to <paramref name="ms"/> after.</summary>
        static ZaltarixMessageCAN_Base[] Receive(ZaltarixAdapterCAN_Base a, Action send, int count = 1, int ms = 2000)
        {
            // Handlers run on the adapter's receive-loop threads, so the queue must accept
            // enqueues from them while the test thread counts and copies it.
            var got = new ConcurrentQueue<ZaltarixMessageCAN_Base>();
            // Kept in a local so the finally block removes this exact handler, and later tests'
            // frames do not land in this queue.
            ZaltarixReceivedMessageDelegate h = got.Enqueue;
            // Subscribing before send runs means a loopback frame raised during send itself is not
            // missed.
            a.ReceivedMessage += h;
            try
            {
                send();
                // With ms 0 the loop below never waits, so only frames delivered while send ran
                // are returned.
                var end = DateTime.UtcNow.AddMilliseconds(ms);
                // Stops as soon as count frames are in; passing int.MaxValue forces a wait of the
                // full ms, which exposes extra or duplicate frames.
                while (got.Count < count && DateTime.UtcNow < end)
                    System.Threading.Thread.Sleep(5);
                return got.ToArray();
            }
            finally { a.ReceivedMessage -= h; }
        }

        /// <summary>
        /// Each call builds a fresh component, so adapters found here are not shared between tests.
        /// </summary>
        static ZaltarixAdaptersComponent Discover()
        {
            var comp = new ZaltarixAdaptersComponent(new Container());
            comp.FindConnectedAdapters();
            return comp;
        }

        /// <summary>
        /// Records the rate of its last open and succeeds only for a positive rate, so Bauds 0
        /// makes choosing it fail.
        /// </summary>
        class Probe : ZaltarixAdapterCAN_Base
        {
            public int OpenedAt = -1;
            public Probe() : base(null) { }
            public override bool OpenAdapter(int bauds) { OpenedAt = bauds; return bauds > 0; }
        }

        [Fact]
        public void Discovery_lists_both_Kvaser_channels_and_the_CanLab_adapter_and_is_rebuilt()
        {
            var comp = Discover();
            // The second search must rebuild the list: still three entries, not six.
            comp.FindConnectedAdapters();
            var list = comp.ListOfAdapters;
            Assert.Equal(new[] { "KvaserCanAdapter", "KvaserCanAdapter", "ZaltarixAdapterCAN_AdapterCanLab" }, list.Select(a => a.GetType().Name));
            // The two Kvaser channels share a type and must still differ by Name.
            Assert.NotEqual(list[0].Name, list[1].Name);
            Assert.Equal(RenteRa.Language.Strings.AdapterCANLab, list[2].Text);
        }

        [Fact]
        public void Choosing_opens_at_Bauds_raises_once_and_a_new_rate_reopens_without_raising()
        {
            var comp = new ZaltarixAdaptersComponent(new Container());
            var probe = new Probe();
            int raised = 0;
            comp.NewChosenAdapter_1 += (s, e) => raised++;
            comp.ChooseAdapter_1(probe); // Bauds 0: the open fails, nothing raised
            Assert.Equal(0, raised);
            comp.Bauds = 250;
            comp.ChooseAdapter_1(probe);
            // Once Bauds is 250 the choice opens the probe at 250 and raises exactly once.
            Assert.Equal((250, 1), (probe.OpenedAt, raised));
            comp.Bauds = 500;
            // Setting Bauds alone reopens the chosen adapter at 500, and the event is not raised
            // again.
            Assert.Equal((500, 1), (probe.OpenedAt, raised));
            comp.CloseAdapter_1();
            // A second close on an already released slot must not throw.
            comp.CloseAdapter_1();
            comp.Bauds = 125; // released: not reopened
            Assert.Equal(500, probe.OpenedAt);
        }

        [Fact]
        public void Virtual_adapter_loops_a_sent_frame_back_only_while_open()
        {
            var v = new ZaltarixAdaptersComponent(new Container()).VirtualAdapters[1];
            byte[] data = { 0xEC, 0xFE, 0x00 };
            // While closed, the send returns false and nothing is looped back.
            Assert.Empty(Receive(v, () => Assert.False(v.SendMessage(0x18EAFF00, true, data, -1)), ms: 0));
            Assert.True(v.OpenAdapter(250));
            // A length of -1 still yields Length 3, the data array's length.
            var m = Receive(v, () => Assert.True(v.SendMessage(0x18EAFF00, true, data, -1))).Single();
            Assert.Equal((0x18EAFF00u, 3), (m.ID, m.Length));
            // DataCAN may be longer than the payload, so only its first three bytes are compared.
            Assert.Equal(data, m.DataCAN.Take(3));
            Assert.True(v.CloseAdapter());
            Assert.Empty(Receive(v, () => Assert.False(v.SendMessage(0x18EAFF00, true, data, -1)), ms: 0));
        }

        [Fact]
        public void Kvaser_frame_crosses_channels_and_again_after_rebaud_and_reopen()
        {
            var comp = Discover();
            var k0 = comp.ListOfAdapters[0];
            var k1 = comp.ListOfAdapters[1];
            // Set before choosing, so both channels open at 250.
            comp.Bauds = 250;
            comp.ChooseAdapter_1(k0);
            comp.ChooseAdapter_2(k1);
            try
            {
                void Crosses()
                {
                    var m = Receive(k1, () => Assert.True(k0.SendMessage(0x18FEF100, true, OneToEight, 8))).Single();
                    Assert.Equal((0x18FEF100u, 8), (m.ID, m.Length));
                    Assert.Equal(OneToEight, m.DataCAN);
                }
                Crosses();
                // Changing Bauds reopens both chosen channels at 500, and frames must still cross.
                comp.Bauds = 500;
                Crosses();
                k1.CloseAdapter();
                k1.CloseAdapter();
                comp.CloseAdapter_2();
                // Closing k1 directly, twice, and then releasing slot 2 must still let it be
                // chosen and opened again.
                comp.ChooseAdapter_2(k1);
                Crosses();
            }
            finally { k0.CloseAdapter(); k1.CloseAdapter(); }
        }

        [Fact]
        public void Kvaser_keeps_only_extended_frames_and_an_absent_channel_is_not_chosen()
        {
            var k1 = Discover().ListOfAdapters[1];
            Assert.True(k1.OpenAdapter(250));
            // A raw Canlib handle on channel 0, set to k1's rate through the same MapBitRate,
            // writes frames that k1 receives.
            int h = Canlib.canOpenChannel(0, Canlib.canOPEN_ACCEPT_VIRTUAL);
            Canlib.canSetBusParams(h, KvaserCanAdapter.MapBitRate(250), 0, 0, 0, 1);
            Canlib.canBusOn(h);
            try
            {
                var got = Receive(k1, () =>
                {
                    Canlib.canWrite(h, 0x123, OneToEight, 8, 0);
                    Canlib.canWrite(h, 0x18FEF100, OneToEight, 8, Canlib.canMSG_EXT);
                }, count: 2, ms: 500);
                Assert.Equal(0x18FEF100u, got.Single().ID);
                // what it sends goes out standard when asked
                Assert.True(k1.SendMessage(0x123, false, OneToEight, 8));
                Assert.Equal(Canlib.canStatus.canOK, Canlib.canReadWait(h, out int id, new byte[8], out _, out int flags, out _, 1000));
                // Flags must be exactly canMSG_STD, so no extended bit is set on the outgoing
                // frame.
                Assert.Equal((0x123, Canlib.canMSG_STD), (id, flags));
            }
            finally { Canlib.canClose(h); k1.CloseAdapter(); }

            var comp = new ZaltarixAdaptersComponent(new Container());
            int raised = 0;
            comp.NewChosenAdapter_1 += (s, e) => raised++;
            // Built from a specification that discovery did not produce; choosing it must fail
            // without raising the event.
            comp.ChooseAdapter_1(new KvaserCanAdapter(new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.AdapterCAN_Kvaser, 5, 0, "absent")));
            Assert.Equal(0, raised);
        }

        [Fact]
        public void Kvaser_maps_125_and_62_kbit_to_their_own_codes()
        {
            // 125, 62 and 82 kb/s each map to a distinct code.
            Assert.Equal(new[] { -4, -6, -3 }, new[] { 125, 62, 82 }.Select(KvaserCanAdapter.MapBitRate));
        }

        [Fact]
        public void CanLab_opens_at_the_chosen_rate_and_a_standard_frame_comes_back_standard()
        {
            var c = Discover().ListOfAdapters.OfType<ZaltarixAdapterCAN_AdapterCanLab>().Single();
            try
            {
                Assert.True(c.OpenAdapter(125));
                // The rate passed to the library is the chosen 125 itself.
                Assert.Equal(125, X2CANStub_OpenedBitrate());
                // 0x7FF is the one standard id whose Extended flag is read from the frame
                Assert.False(Receive(c, () => Assert.True(c.SendMessage(0x7FF, false, OneToEight, 8))).Single().Extended);
                Assert.True(c.CloseAdapter());
                Assert.True(c.OpenAdapter(82)); // the baud boxes' values have no CanLab code: 250 kb/s
                Assert.Equal(250, X2CANStub_OpenedBitrate());
            }
            finally { c.CloseAdapter(); }
        }

        [Fact]
        public void CanLab_closed_and_reopened_under_traffic_delivers_no_empty_frame()
        {
            var c = Discover().ListOfAdapters.OfType<ZaltarixAdapterCAN_AdapterCanLab>().Single();
            Assert.True(c.OpenAdapter(250));
            bool sending = true;
            // Sends without pause on its own thread while the loop below closes and reopens the
            // adapter.
            var sender = new System.Threading.Thread(() => { while (sending) c.SendMessage(0x18FEF100, true, OneToEight, 8); });
            try
            {
                var got = Receive(c, () =>
                {
                    sender.Start();
                    for (int i = 0; i < 1000; i++) { Assert.True(c.CloseAdapter()); Assert.True(c.OpenAdapter(250)); } // as a new baud rate reopens it
                    sending = false;
                    sender.Join();
                }, count: int.MaxValue, ms: 100);
                Assert.NotEmpty(got);
                // Every delivered frame carries the sent id, so none came from a read cut short by
                // a close.
                Assert.All(got, m => Assert.Equal(0x18FEF100u, m.ID));
            }
            finally { sending = false; c.CloseAdapter(); }
        }

        [Fact]
        public void CanLab_reads_back_what_it_sends_and_each_frame_once_after_reopening()
        {
            var c = Discover().ListOfAdapters.OfType<ZaltarixAdapterCAN_AdapterCanLab>().Single();
            Assert.True(c.OpenAdapter(250));
            try
            {
                // Waits for a second frame so a duplicate read-back would fail Single.
                var m = Receive(c, () => Assert.True(c.SendMessage(0x18DAF110, true, OneToEight, 8)), count: 2, ms: 300).Single();
                Assert.Equal((0x18DAF110u, true, 8), (m.ID, m.Extended, m.Length));
                Assert.Equal(OneToEight, m.DataCAN);
                // Sent with extended true, an id that fits in eleven bits still comes back with
                // Extended false.
                Assert.False(Receive(c, () => c.SendMessage(0x123, true, OneToEight, 8)).Single().Extended);
                // A three-byte send is refused with false.
                Assert.False(c.SendMessage(0x18DAF110, true, new byte[3], 3));

                for (int i = 0; i < 3; i++)
                {
                    Assert.True(c.CloseAdapter());
                    // A second close on a closed adapter still reports true.
                    Assert.True(c.CloseAdapter());
                    Assert.False(c.SendMessage(0x18DAF110, true, OneToEight, 8));
                    Assert.True(c.OpenAdapter(250));
                }
                System.Threading.Thread.Sleep(100); // lets a cancelled loop finish the read it was in
                var loops = new ConcurrentDictionary<int, int>();
                // Records the thread of each delivery; each distinct thread id is one running
                // receive loop.
                c.ReceivedMessage += _ => loops[System.Threading.Thread.CurrentThread.ManagedThreadId] = 0;
                const int n = 500;
                var got = Receive(c, () =>
                {
                    for (uint id = 1; id <= n; id++)
                    {
                        Assert.True(c.SendMessage(0x18000000 + id, true, OneToEight, 8));
                        if (id % 25 == 0) System.Threading.Thread.Sleep(2); // spread over time slices
                    }
                }, count: n + 1, ms: 1000);
                // Sorted ids must be exactly 1 to 500 above the base, each once: no frame lost or
                // delivered twice.
                Assert.Equal(Enumerable.Range(1, n).Select(i => 0x18000000u + (uint)i), got.Select(f => f.ID).OrderBy(id => id));
                Assert.Single(loops); // one receive loop left after three reopenings
            }
            finally { c.CloseAdapter(); }
        }
    }
}
