namespace DordeRel.ZaltarixSC
{
    /// <summary>
    /// Layout of the licence files: Delimiter[0] joins the fields when a file is written, and the
    /// whole array splits licence user data back into its fields.
    /// </summary>
    internal static class LR
    {
        /// <summary>
        /// One separator, a text no field contains.
        /// </summary>
        public static readonly string[] Delimiter = new string[] { "|~|" };
    }
}
