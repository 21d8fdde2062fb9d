/*
 * Holds a settable reference to a queue of CAN message event arguments, exposed through a plain
 * property; the constructor leaves it null.
 */
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using System.Timers;

namespace App.Grid
{
    internal class CanMessageQueue
    {
        private EventArgsQueue<CAN_MessageEventArgs> queue;

        public CanMessageQueue()
        {
        }

        public EventArgsQueue<CAN_MessageEventArgs> Queue
        {
            get
            {
                return this.queue;
            }
            set
            {
                this.queue = value;
            }
        }
    }
}
