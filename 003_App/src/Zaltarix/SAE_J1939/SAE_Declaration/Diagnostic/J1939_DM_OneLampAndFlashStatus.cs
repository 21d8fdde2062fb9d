namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    /// <summary>
    /// The state of one DM lamp and its flashing, e.g. "ON/SLOW".
    /// </summary>
    public class J1939_DM_OneLampAndFlashStatus
    {
        public J1939_DM_OneLampAndFlashStatus()
        {
        }

        public J1939_DM_LampStatusEnum LampStatus { get; set; }

        public J1939_DM_LampFlashStatusEnum LampFlashStatus { get; set; }

        public override string ToString()
        {
            return LampStatus.ToString() + "/" + LampFlashStatus.ToString();
        }
    }
}
