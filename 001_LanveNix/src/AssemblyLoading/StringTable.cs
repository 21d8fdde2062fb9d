namespace AssemblyLoading
{
    /// <summary name="StringTable">
    /// Lookup of the texts the program refers to by number. Each id gives a stable token made from
    /// the id alone, "s" + id (for example s4207); it is a valid XML name, so element and attribute
    /// names built from it round-trip. There is no table of texts behind it.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Gives the token for id.
        /// </summary>
        public static string Get(int id)
        {
            return "s" + id;
        }

        /// <summary>
        /// Same lookup as Get, under the name other callers use.
        /// </summary>
        public static string GetString(int id)
        {
            return Get(id);
        }
    }
}
