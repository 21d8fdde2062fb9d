/*
 * Two void callbacks, one for transmit-mode changes and one for received address claims, used by
 * the interfaces in this namespace.
 */
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;

namespace Zaltarix.SAE_J1939.SAE_Interface
{
    public delegate void TransmittModeChangesEventHandler(TransmittModeChangesEventArgs e);
    public delegate void AddressClaimReceivedEventHandler(AddressClaimReceivedEventArgs e);

}
