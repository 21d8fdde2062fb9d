namespace App.Grid
{
    /// <summary name="DefaultPgnSource">
    /// Last step of the transmit lookup: a generic definition made from the PGN number alone, so
    /// PGNs without a shipped or proprietary definition (raw PGNs, proprietary A/B) can be sent.
    /// </summary>
    internal class DefaultPgnSource
    {
        /// <summary>
        /// Never null; a new object on each call. EDP is bit 17, DP bit 16, PF bits 8-15. PF below
        /// 240 gives PDU_1 with PS and GE 0; otherwise PDU_2 with PS and GE the low byte, not
        /// destination specific. 8 bytes, priority 6, sent on request only, no SPNs. The acronym
        /// is PropA for PF 239 and PropB for PF 255 (J1939-21), else empty. For example 0xFF19
        /// gives PF 255, PS 0x19, PropB.
        /// </summary>
        public PgnDefinition GetPgn(uint pgn)
        {
            byte pf = (byte)(pgn >> 8);
            bool pdu2 = pf >= 240;
            byte ps = pdu2 ? (byte)pgn : (byte)0;
            return new PgnDefinition()
            {
                PGN_Number = pgn,
                DataLength = 8,
                Priority = 6,
                ExtendedDataPage = (byte)((pgn >> 17) & 1),
                DataPage = (byte)((pgn >> 16) & 1),
                PDU_Format = pf,
                PDU_Specific = ps,
                GroupExtension = ps,
                Description = new PgnDescription()
                {
                    PGN_Number = (int)pgn,
                    PGN_Label = "",
                    PGN_Acronym = pf == 239 ? "PropA" : pf == 255 ? "PropB" : "",
                    TransmissionRate = 0,
                    IsNotDestinationSpecific = pdu2
                }
            };
        }
    }
}
