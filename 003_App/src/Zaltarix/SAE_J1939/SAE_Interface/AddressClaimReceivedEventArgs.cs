using System;

namespace Zaltarix.SAE_J1939.SAE_Interface
{
    /// <summary>
    /// Raised when an address claim is received.
    /// </summary>
    public class AddressClaimReceivedEventArgs : EventArgs
    {
    }
}
