namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// Asks for the name and unit of an SPN: the caller sets the number, a handler fills the texts.
    /// Unanswered texts stay empty, never null.
    /// </summary>
    public class SPN_DescriptionEventArgs : Zaltarix_EventArgs
    {
        public uint SPN_Number { get; set; }
        public string SPN_Name { get; set; } = "";
        public string SPN_Unit { get; set; } = "";
    }
}
