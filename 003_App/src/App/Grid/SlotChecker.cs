namespace App.Grid
{
    /// <summary name="SlotChecker">
    /// Tells how the value of a slot is carried.
    /// </summary>
    internal static class SlotChecker
    {
        /// <summary>
        /// True when the slot carries text (ASCII) rather than a number. A null slot is numeric.
        /// </summary>
        public static bool IsTextSlot(SlotInfo s)
        {
            return s != null && s.ProprietaryIsASCII;
        }
    }
}
