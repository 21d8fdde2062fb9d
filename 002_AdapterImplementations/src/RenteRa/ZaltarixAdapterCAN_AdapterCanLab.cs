/*
 * Wraps a native USB-CAN library, reached through P/Invoke, as a CAN adapter for the shared base
 * class. USB2CAN_Open and USB2CAN_Close take no handle, so each open or close first passes the
 * prepared handle to USB2CAN_SelectActualAdapter, and a close ends by destroying it. OpenAdapter
 * starts ReceiveLoop on a long-running task. The loop polls ReadMessage, which turns
 * NativeCanMessage structs into base messages, and raises OnReceivedMessage for each one. Reads,
 * sends and close all hold _nativeLock and check _isOpen, so after a close, reads return null and
 * sends return false. DiscoverAdapters finds an adapter by opening and closing it once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RenteRa
{
    [Serializable]
    class ZaltarixAdapterCAN_AdapterCanLab : ZaltarixAdapterCAN_Base
    {
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_PrepareAdapter();

        /// <summary>
        /// PrepareAdapterEx returns a handle that is selected before Open and destroyed after
        /// Close, the order followed by OpenAdapter, CloseAdapter and DiscoverAdapters.
        /// </summary>
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr USB2CAN_PrepareAdapterEx(AdapterKind adapterKind, string strSpec);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_SelectActualAdapter(IntPtr adapter);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool USB2CAN_Open(BaudRateCode Bitrate, bool silentMode, IntPtr customBaudRate, bool eightSamplingPoints);
        [DllImport("X2CAN_3th_dll.dll")]
        private static extern bool USB2CAN_Close();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern string USB2CAN_GetUSBDeviceInfo();
        /// <summary>
        /// Explicit layout fixes every field at the byte offset the native library uses, with no
        /// padding between Length, the flags and the data bytes, so changing an offset changes what
        /// the library reads. Receiving takes the ID from CanId, while sending fills IdLow and
        /// IdHigh.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
        public struct NativeCanMessage
        {
            [FieldOffset(0)]
            public UInt16 IdHigh;
            [FieldOffset(4)]
            public UInt32 IdLow;
            [FieldOffset(8)]
            public UInt32 CanId;
            [FieldOffset(12)]
            public Byte Length;
            /// <summary>
            /// Each flag is marshalled as a single byte, which keeps the data bytes at offsets 15
            /// to 22.
            /// </summary>
            [FieldOffset(13), MarshalAs(UnmanagedType.U1)]
            public bool Remote;
            [FieldOffset(14), MarshalAs(UnmanagedType.U1)]
            public bool Extended;
            [FieldOffset(15)]
            public Byte Data0;
            [FieldOffset(16)]
            public Byte Data1;
            [FieldOffset(17)]
            public Byte Data2;
            [FieldOffset(18)]
            public Byte Data3;
            [FieldOffset(19)]
            public Byte Data4;
            [FieldOffset(20)]
            public Byte Data5;
            [FieldOffset(21)]
            public Byte Data6;
            [FieldOffset(22)]
            public Byte Data7;
            [FieldOffset(23)]
            public UInt16 Reserved0;
            [FieldOffset(25)]
            public UInt16 Reserved1;
            [FieldOffset(27)]
            public UInt16 Reserved2;
            [FieldOffset(29)]
            public UInt16 Reserved3;
            [FieldOffset(31)]
            public UInt32 TimeStamp;
        }
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool USB2CAN_GetCANMessage(ref NativeCanMessage messageCAN);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int USB2CAN_GetRXBufferLength();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int USB2CAN_GetTXBufferLength();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool USB2CAN_SendCANMessage(NativeCanMessage messageCAN);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_DestroyAdapter(IntPtr adapter);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_EnableReadTEC(ref bool enable);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_EnableReadREC(ref bool enable);
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern byte USB2CAN_GetREC();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern byte USB2CAN_GetTEC();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_ClearBuffers();
        [DllImport("X2CAN_3th_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void USB2CAN_SetTimeStampMode(bool timeStamped);

        // AdapterKind parametr pro USB2CAN_PrepareAdapterEx
        public enum AdapterKind
        {
            /// <summary>
            /// Passed to USB2CAN_PrepareAdapterEx; the shown code only ever uses Primary.
            /// </summary>
            Primary = 0,
            Secondary = 1,
            Tertiary = 2
        };

        // BaudRateCode pro USB2CAN_Open
        public enum BaudRateCode
        {
            /// <summary>
            /// Each value equals its rate in kb/s, which lets OpenAdapter cast a kb/s argument
            /// straight to this enum.
            /// </summary>
            Rate10Kbps = 10,			// Bitová rychlost 10 kb/s
            Rate20Kbps = 20,			// Bitová rychlost 20 kb/s
            Rate33Kbps = 33,			// Bitová rychlost 33,000 kb/s
            Rate50Kbps = 50,			// Bitová rychlost 50 kb/s
            Rate62Kbps = 62,			// Bitová rychlost 62,5 kb/s
            Rate83Kbps = 83,			// Bitová rychlost 83,330 kb/s
            Rate100Kbps = 100,			// Bitová rychlost 100 kb/s
            Rate125Kbps = 125,			// Bitová rychlost 125 kb/s
            Rate250Kbps = 250,			// Bitová rychlost 250 kb/s
            Rate500Kbps = 500,			// Bitová rychlost 500 kb/s
            Rate1000Kbps = 1000,			// Bitová rychlost 1 Mb/s
            /// <summary>
            /// Because None is 0, Enum.IsDefined accepts an argument of 0, and OpenAdapter passes
            /// None to USB2CAN_Open.
            /// </summary>
            None = 0
        };

        public ZaltarixAdapterCAN_AdapterCanLab(ZaltarixAdapterSpecification adapterSpec) : base(adapterSpec)
        {
            cancelTokenSource = new System.Threading.CancellationTokenSource();
            cancelToken = cancelTokenSource.Token;
        }
        /// <summary>
        /// Handle from the last OpenAdapter; CloseAdapter selects and then destroys it.
        /// </summary>
        private IntPtr _adapter;
        /// <summary>
        /// Set only from the result of USB2CAN_Open and cleared by CloseAdapter; reads, sends and
        /// close check it under _nativeLock.
        /// </summary>
        private bool _isOpen;
        // Held around every use of the library after open, so close never destroys the adapter
        // under a read or a send.
        private readonly object _nativeLock = new object();

        /// <summary>
        /// Message text of the latest failure, set by OpenAdapter when a native call throws and by
        /// SendMessage.
        /// </summary>
        private string _posledniChyba = "";

        /// <summary>
        /// Shared by all instances; each DiscoverAdapters call clears and refills it and returns
        /// the same list.
        /// </summary>
        public static List<ZaltarixAdapterSpecification> DiscoveredAdapters = new List<ZaltarixAdapterSpecification>();

        /// <summary>
        /// Finds at most one adapter. It prepares the primary adapter and opens it at 250 kb/s. If
        /// that succeeds, it closes and destroys the adapter and records a single entry with
        /// IntSpec and serial both 0. Any exception, such as the native DLL not being found, is
        /// caught and leaves the list empty.
        /// </summary>
        public static List<ZaltarixAdapterSpecification> DiscoverAdapters()
        {
            DiscoveredAdapters.Clear();

            try
            {
                IntPtr adapterFind = USB2CAN_PrepareAdapterEx(AdapterKind.Primary, Language.Strings.ZALTARIXEtherCANHeader);
                USB2CAN_SelectActualAdapter(adapterFind);

                if (USB2CAN_Open(BaudRateCode.Rate250Kbps, true, IntPtr.Zero, false))
                {
                    try
                    {
                        // The close has its own try, so a failure there still lets the handle be
                        // destroyed and the entry be added.
                        USB2CAN_Close();
                    }
                    catch (Exception) { }
                    
                    USB2CAN_DestroyAdapter(adapterFind);

                    DiscoveredAdapters.Add(new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.AdapterCAN_CanLab, 0, 0, Language.Strings.AdapterCANLab));
                }
            }
            catch (Exception) { }


            return DiscoveredAdapters;

        }

        /// <summary>
        /// Opens at the requested kb/s (250 when BaudRateCode has no such rate) in silent mode.
        /// On success, starts ReceiveLoop on a dedicated long-running task that runs until
        /// cancelToken is cancelled.
        /// </summary>
        public override bool OpenAdapter(int bauds)
        {
            if (!_isOpen)
            {
                try
                {
                    // StrSpec from the specification picks the adapter, where discovery passed a
                    // fixed header string.
                    _adapter = USB2CAN_PrepareAdapterEx(AdapterKind.Primary, AdapterSpec.StrSpec);
                    USB2CAN_SelectActualAdapter(_adapter);
                    // Example: 500 is defined and opens at Rate500Kbps; 800 is not defined and
                    // falls back to Rate250Kbps.
                    _isOpen = USB2CAN_Open(Enum.IsDefined(typeof(BaudRateCode), bauds) ? (BaudRateCode)bauds : BaudRateCode.Rate250Kbps, true, IntPtr.Zero, false);
                }
                catch (Exception e)
                {
                    // A throwing native call leaves _isOpen false, so the method returns false
                    // with the reason kept in _posledniChyba.
                    _posledniChyba = e.Message;
                }
            }

            if (_isOpen)
            {
                // Staring reading process
                // A fresh token per open, so a reopened adapter receives again.
                cancelTokenSource = new System.Threading.CancellationTokenSource();
                cancelToken = cancelTokenSource.Token;
                System.Threading.Tasks.Task.Factory.StartNew(ReceiveLoop, cancelToken, cancelToken, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Current);
            }

            return _isOpen;
        }

        public override bool CloseAdapter()
        {
            // The lock covers the whole if/else. A read or send in progress finishes before the
            // adapter is destroyed, and none starts on it afterwards because _isOpen is already
            // false.
            lock (_nativeLock)
            if (_isOpen)
            {
                _isOpen = false;
                // Stops this open's receive loop; otherwise every reopen adds one more.
                cancelTokenSource.Cancel();
                try
                {
                    // Selecting comes first because USB2CAN_Close takes no handle. An exception
                    // from any of the three calls returns false, with _isOpen already cleared.
                    USB2CAN_SelectActualAdapter(_adapter);
                    USB2CAN_Close();
                    USB2CAN_DestroyAdapter(_adapter);
                    return true;
                }
                catch
                {
                    return false;
                }

            }   
            else
                return true;
        
        }


        /// <summary>
        /// Replaced on each successful open and cancelled by CloseAdapter; its token is the state
        /// that ReceiveLoop polls.
        /// </summary>
        System.Threading.CancellationTokenSource cancelTokenSource;
        System.Threading.CancellationToken cancelToken;

        /// <summary>
        /// Returns an all-zero struct when the adapter is closed or the RX buffer is empty.
        /// ReadMessage calls it only after checking both itself, while holding _nativeLock.
        /// </summary>
        private NativeCanMessage ReadMessageInternal()
        {
            var can = new NativeCanMessage();

            if (_isOpen)
            {
                if (USB2CAN_GetRXBufferLength() > 0)
                {
                    USB2CAN_GetCANMessage(ref can);
                    return can;
                }
            }

            return new NativeCanMessage();
        }

        /// <summary>
        /// Returns null at once when the adapter is closed or no frame is waiting; it never blocks
        /// for a frame.
        /// </summary>
        public override ZaltarixMessageCAN_Base ReadMessage()
        {
            lock (_nativeLock)
            if (_isOpen)
            {
                if (USB2CAN_GetRXBufferLength() > 0)
                {
                    NativeCanMessage rcvMsg = ReadMessageInternal();

                    var RxCAN = new ZaltarixMessageCAN_Base();
                    RxCAN.ID = rcvMsg.CanId;
                    // IDs below 2047 are always reported as standard, whatever the native flag
                    // says, and from 2047 up the flag is used. For example, 0x123 gives false,
                    // while 0x18DAF110 takes rcvMsg.Extended.
                    if (RxCAN.ID < 2047)
                    {
                        RxCAN.Extended = false;
                    }
                    else
                    {
                        RxCAN.Extended = rcvMsg.Extended;

                    }
                    // Length is copied from the library, and all eight data bytes are copied
                    // whatever its value.
                    RxCAN.Length = rcvMsg.Length;
                    RxCAN.DataCAN[0] = rcvMsg.Data0;
                    RxCAN.DataCAN[1] = rcvMsg.Data1;
                    RxCAN.DataCAN[2] = rcvMsg.Data2;
                    RxCAN.DataCAN[3] = rcvMsg.Data3;
                    RxCAN.DataCAN[4] = rcvMsg.Data4;
                    RxCAN.DataCAN[5] = rcvMsg.Data5;
                    RxCAN.DataCAN[6] = rcvMsg.Data6;
                    RxCAN.DataCAN[7] = rcvMsg.Data7;

                    return RxCAN;
                }
            }

            return null;
        }

        public override bool SendMessageCommon(uint id, bool extended, byte[] data, int length, bool writeSync)
        {
            return SendMessage(id, extended, data, length);
        }

        /// <summary>
        /// Frames are extended or standard as asked. The ID is split into its low 18 bits and the bits
        /// above. For example, 0x18DAF110 gives IdLow 0x2F110 and IdHigh 0x636. Length comes from
        /// data.Length, and eight bytes are always read. An array shorter than 8 throws, which is
        /// caught and returns false.
        /// </summary>
        public override bool SendMessage(uint id, bool extended, byte[] data, int length)
        {
            bool ret = false;

            // Same lock as CloseAdapter, so a send never overlaps the adapter being closed and
            // destroyed.
            lock (_nativeLock)
            if (_isOpen)
            {
                try
                {
                    var mess2send = new NativeCanMessage { Extended = extended, IdLow = id & 0x3FFFF, IdHigh = (UInt16)(id >> 18), Remote = false, Length = (Byte)data.Length, Data0 = data[0], Data1 = data[1], Data2 = data[2], Data3 = data[3], Data4 = data[4], Data5 = data[5], Data6 = data[6], Data7 = data[7] };
                    bool snd = USB2CAN_SendCANMessage(mess2send);
                    ret = snd;

                    if (!snd)
                    {
                        _posledniChyba = "TxSemafor timeout";
                    }
                }
                catch (Exception e)
                {
                    ret = false;
                    _posledniChyba = e.Message;
                }
            }
            else {
                // A closed adapter gets the same error text as a failed native send.
                ret = false;
                _posledniChyba = "TxSemafor timeout";
            }

            return ret;
        }

        /// <summary>
        /// Runs on the task from OpenAdapter, with the token as its state. ReadMessage returns null
        /// at once when nothing is buffered, so the loop keeps polling and checks cancellation
        /// between polls. Each ReadMessage call takes _nativeLock separately, which lets
        /// CloseAdapter run between reads.
        /// </summary>
        public void ReceiveLoop(object state)
        {
            while (!((System.Threading.CancellationToken)state).IsCancellationRequested)
            {
                var mess = ReadMessage();
                if (mess != null) {
                    if (!mess.Invalid)
                        OnReceivedMessage(mess);

                }
            }
        }


    }
}
