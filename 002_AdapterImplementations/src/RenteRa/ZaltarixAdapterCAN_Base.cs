using System;
using System.Diagnostics;

namespace RenteRa
{
    /// <summary>
    /// Base of the CAN drivers, and itself the virtual adapter: while open, a frame sent on it
    /// comes back at once on its own ReceivedMessage. The window's crossed relays join the
    /// listener side and the simulated ECUs through two such adapters.
    /// </summary>
    public class ZaltarixAdapterCAN_Base
    {
        volatile bool isOpen;
        readonly Stopwatch sinceOpen = new Stopwatch();

        public ZaltarixAdapterCAN_Base(ZaltarixAdapterSpecification adapterSpec)
        {
            AdapterSpec = adapterSpec;
        }

        public ZaltarixAdapterSpecification AdapterSpec { get; }

        /// <summary>The specification's StrSpec; null without a specification.</summary>
        public string Name => AdapterSpec?.StrSpec;

        /// <summary>Shown by the selectors (DisplayMember "Text").</summary>
        public string Text => Name;

        public bool IsSelected { get; set; }

        public event ZaltarixReceivedMessageDelegate ReceivedMessage;

        protected void OnReceivedMessage(ZaltarixMessageCAN_Base message)
        {
            ReceivedMessage?.Invoke(message);
        }

        /// <summary>The virtual adapter ignores the rate.</summary>
        public virtual bool OpenAdapter(int bauds)
        {
            sinceOpen.Restart();
            isOpen = true;
            return true;
        }

        public virtual bool CloseAdapter()
        {
            isOpen = false;
            return true;
        }

        /// <summary>The loopback delivers through ReceivedMessage only.</summary>
        public virtual ZaltarixMessageCAN_Base ReadMessage()
        {
            return null;
        }

        /// <summary>
        /// Loops a copy of the frame back to ReceivedMessage and returns true; false when closed.
        /// A negative length means the whole of data.
        /// </summary>
        public virtual bool SendMessage(uint id, bool extended, byte[] data, int length)
        {
            if (!isOpen)
                return false;
            var message = new ZaltarixMessageCAN_Base
            {
                ID = id,
                Extended = extended,
                Length = length < 0 ? data.Length : length,
                TimeStamp = sinceOpen.ElapsedMilliseconds
            };
            Array.Copy(data, message.DataCAN, Math.Min(data.Length, message.DataCAN.Length));
            OnReceivedMessage(message);
            return true;
        }

        public virtual bool SendMessageCommon(uint id, bool extended, byte[] data, int length, bool writeSync)
        {
            return SendMessage(id, extended, data, length);
        }
    }
}
