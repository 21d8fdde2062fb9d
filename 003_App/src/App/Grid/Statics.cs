namespace App.Grid
{
    /// <summary>
    /// Attribute and element names of a gauge state in XML. StateCondition writes and reads the
    /// attributes through these, and FromXml picks a condition class by its element name, so each
    /// name equals what that class's ElementName writes.
    /// </summary>
    internal static class Statics
    {
        public const string CHAINED_BY_AND = StateCondition.ChainedByAndTag;
        public const string FORE_COLOR = StateCondition.ForeColorTag;
        public const string BACK_COLOR = StateCondition.BackColorTag;
        public const string FONT_SIZE = StateCondition.FontSizeTag;
        public const string MACRO = StateCondition.MacroTag;

        /// <summary>Element of a ValueCondition.</summary>
        public const string ARRAY_TABLE = "GAUGES_CONDITIONS_BASE";
        /// <summary>Element of an SpnCondition.</summary>
        public const string CHUNK_OF_BITS = "GAUGES_CONDITIONS_SPN";
        /// <summary>Element of an SpnAvailableCondition.</summary>
        public const string SIGNAL_VALUE = "GAUGES_CONDITIONS_SPN_AVAIL";
        /// <summary>Element of a PgnCondition.</summary>
        public const string GROUP_OF_COND = "GAUGES_CONDITIONS_PGN";
    }
}
