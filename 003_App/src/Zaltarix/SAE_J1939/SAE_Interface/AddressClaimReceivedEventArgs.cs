using System;

namespace Zaltarix.SAE_J1939.SAE_Interface
{
    /// <summary>
    /// Raised when an address claim is received: the claiming address and the NAME it claims with.
    /// </summary>
    public class AddressClaimReceivedEventArgs : EventArgs
    {
        public byte SourceAddress { get; set; }

        public J1939_NetworkMember NetworkMember { get; set; }
    }
}
