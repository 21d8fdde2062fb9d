using App.Grid;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    /// <summary>
    /// What J1939Core.GetPgnInfo finds for a PGN number: its definition.
    /// </summary>
    internal class PgnInfo
    {
        internal PgnDefinition Definition { get; set; }
    }
}
