namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// A manufacturer of the J1939 NAME: its code and name.
    /// </summary>
    public class Manufacturer
    {
        public string Name { get; set; }
        public uint Code { get; set; }

        public bool HasCode(uint code)
        {
            return Code == code;
        }
    }
}
