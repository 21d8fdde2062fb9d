namespace Zaltarix.SAE_J1939_Controls
{
    /// <summary>
    /// Shared constants of the controls' settings files.
    /// </summary>
    internal static class Tools
    {
        /// <summary>
        /// Text written for a true setting. Readers compare with ==, so any other text reads as false.
        /// </summary>
        public const string TRUE_STRING = "TRUE";

        /// <summary>
        /// Text written for a false setting.
        /// </summary>
        public const string FALSE_STRING = "FALSE";
    }
}
