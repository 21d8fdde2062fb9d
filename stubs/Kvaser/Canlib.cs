// Stand-in for Kvaser CANlib (Kvaser.CanLib.Canlib), outside code no registry serves.
// Only the members and constants ZaltarixAdapterCAN_Kvaser.cs calls, in the forms it calls them.
// It is one virtual bus of two channels: a frame written on one open, bus-on handle is queued to
// every other bus-on handle at the same bit rate; canReadWait waits up to its timeout for one.
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Kvaser.CanLib
{
    public static class Canlib
    {
        public enum canStatus
        {
            canOK = 0,
            canERR_PARAM = -1,
            canERR_NOMSG = -2,
            canERR_NOTFOUND = -3,
            canERR_INVHANDLE = -10
        }

        public const int canCHANNELDATA_CARD_SERIAL_NO = 7;
        public const int canCHANNELDATA_CHANNEL_NAME = 13;
        public const int canOPEN_ACCEPT_VIRTUAL = 0x20;
        public const int canMSG_STD = 2;
        public const int canMSG_EXT = 4;

        const int ChannelCount = 2;

        class Frame
        {
            public int Id, Dlc, Flag;
            public byte[] Data;
            public long Time;
        }

        class Handle
        {
            public int Channel, BitRate;
            public bool BusOn;
            public readonly Queue<Frame> Rx = new Queue<Frame>();
        }

        static readonly object gate = new object();
        static readonly Dictionary<int, Handle> handles = new Dictionary<int, Handle>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int nextHandle;

        /// <summary>Idempotent; open handles stay open.</summary>
        public static void canInitializeLibrary() { }

        public static canStatus canGetNumberOfChannels(out int channelCount)
        {
            channelCount = ChannelCount;
            return canStatus.canOK;
        }

        /// <summary>Name is a distinct string per channel, serial a boxed long (0).</summary>
        public static canStatus canGetChannelData(int channel, int item, out object buffer)
        {
            buffer = null;
            if (channel < 0 || channel >= ChannelCount)
                return canStatus.canERR_PARAM;
            if (item == canCHANNELDATA_CHANNEL_NAME)
                buffer = "Virtual CAN channel " + channel;
            else if (item == canCHANNELDATA_CARD_SERIAL_NO)
                buffer = 0L;
            else
                return canStatus.canERR_PARAM;
            return canStatus.canOK;
        }

        /// <summary>A new handle (>= 0), or canERR_NOTFOUND: both channels are virtual.</summary>
        public static int canOpenChannel(int channel, int flags)
        {
            if (channel < 0 || channel >= ChannelCount || (flags & canOPEN_ACCEPT_VIRTUAL) == 0)
                return (int)canStatus.canERR_NOTFOUND;
            lock (gate)
            {
                handles[nextHandle] = new Handle { Channel = channel };
                return nextHandle++;
            }
        }

        /// <summary>Takes the predefined bit-rate codes -1..-9; the timing arguments are then ignored.</summary>
        public static canStatus canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp)
        {
            lock (gate)
            {
                if (!handles.TryGetValue(handle, out var h))
                    return canStatus.canERR_INVHANDLE;
                if (freq > -1 || freq < -9)
                    return canStatus.canERR_PARAM;
                h.BitRate = freq;
                return canStatus.canOK;
            }
        }

        public static canStatus canBusOn(int handle)
        {
            lock (gate)
            {
                if (!handles.TryGetValue(handle, out var h))
                    return canStatus.canERR_INVHANDLE;
                h.BusOn = true;
                return canStatus.canOK;
            }
        }

        /// <summary>Removes the handle and wakes a reader waiting on it.</summary>
        public static canStatus canClose(int handle)
        {
            lock (gate)
            {
                if (!handles.Remove(handle))
                    return canStatus.canERR_INVHANDLE;
                Monitor.PulseAll(gate);
                return canStatus.canOK;
            }
        }

        public static canStatus canWrite(int handle, int id, byte[] msg, int dlc, int flag)
        {
            lock (gate)
            {
                if (!handles.TryGetValue(handle, out var h) || !h.BusOn)
                    return canStatus.canERR_INVHANDLE;
                if (msg == null || dlc < 0 || dlc > 8 || dlc > msg.Length)
                    return canStatus.canERR_PARAM;
                foreach (var pair in handles)
                {
                    var other = pair.Value;
                    if (pair.Key != handle && other.BusOn && other.BitRate == h.BitRate)
                    {
                        var data = new byte[dlc];
                        System.Array.Copy(msg, data, dlc);
                        other.Rx.Enqueue(new Frame { Id = id, Dlc = dlc, Flag = flag, Data = data, Time = clock.ElapsedMilliseconds });
                    }
                }
                Monitor.PulseAll(gate);
                return canStatus.canOK;
            }
        }

        /// <summary>Waits up to timeout ms; canERR_NOMSG then, canERR_INVHANDLE once the handle is closed.</summary>
        public static canStatus canReadWait(int handle, out int id, byte[] msg, out int dlc, out int flag, out long time, long timeout)
        {
            id = dlc = flag = 0;
            time = 0;
            var waited = Stopwatch.StartNew();
            lock (gate)
            {
                while (true)
                {
                    if (!handles.TryGetValue(handle, out var h))
                        return canStatus.canERR_INVHANDLE;
                    if (h.Rx.Count > 0)
                    {
                        var f = h.Rx.Dequeue();
                        System.Array.Copy(f.Data, msg, System.Math.Min(f.Dlc, msg.Length));
                        id = f.Id; dlc = f.Dlc; flag = f.Flag; time = f.Time;
                        return canStatus.canOK;
                    }
                    long left = timeout - waited.ElapsedMilliseconds;
                    if (left <= 0)
                        return canStatus.canERR_NOMSG;
                    Monitor.Wait(gate, (int)System.Math.Min(left, int.MaxValue));
                }
            }
        }
    }
}
