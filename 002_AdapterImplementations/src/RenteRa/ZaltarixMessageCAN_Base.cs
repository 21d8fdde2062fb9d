namespace RenteRa
{
    /// <summary>
    /// A CAN frame as the adapters deliver it. It is App.Grid.CanFrame (ID, Extended, Length,
    /// DataCAN pre-sized to 8, TimeStamp, Invalid) under the adapter layer's name.
    /// </summary>
    public class ZaltarixMessageCAN_Base : App.Grid.CanFrame
    {
    }

    /// <summary>Raised by an adapter for every frame it receives.</summary>
    public delegate void ZaltarixReceivedMessageDelegate(ZaltarixMessageCAN_Base message);
}
