using Kvaser.CanLib;

namespace AdapterImplementations
{
    /// <summary>Flag word of a frame read with canReadWait; EXT is CANlib's extended-id bit.</summary>
    [System.Flags]
    internal enum Flags
    {
        EXT = Canlib.canMSG_EXT
    }
}
