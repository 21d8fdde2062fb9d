namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// Asks for the label of a PGN; an unanswered label stays empty.
    /// </summary>
    public class PGN_DescriptionEventArgs : Zaltarix_EventArgs
    {
        public uint PGN_Number { get; set; }
        public string PGN_Label { get; set; } = "";
    }
}
