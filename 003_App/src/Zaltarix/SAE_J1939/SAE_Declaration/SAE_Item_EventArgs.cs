namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// Carries an item that was received, changed or sent, with its time stamp.
    /// </summary>
    public class SAE_Item_EventArgs : Zaltarix_EventArgs
    {
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_Base Item { get; set; }
        public long TimeStamp { get; set; }
    }
}
