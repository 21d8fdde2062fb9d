using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace App.Grid
{
    /// <summary name="PgnDefinition">
    /// Represents a PGN as held by the database: its number, description, layout on the bus, the
    /// SPNs it carries and the frames received or sent for it.
    /// </summary>
    internal class PgnDefinition
    {
        /// <summary>
        /// Get / set the PGN number.
        /// </summary>
        public uint PGN_Number { get; set; }

        /// <summary>
        /// Get / set the texts and the default rate. Callers read it without a null check, so the
        /// database always sets it.
        /// </summary>
        public PgnDescription Description { get; set; }

        /// <summary>
        /// Get / set the payload length in bytes.
        /// </summary>
        public int DataLength { get; set; }

        public byte DataPage { get; set; }

        public byte ExtendedDataPage { get; set; }

        public byte GroupExtension { get; set; }

        public byte PDU_Format { get; set; }

        public byte PDU_Specific { get; set; }

        public byte Priority { get; set; }

        /// <summary>
        /// PDU_1 (destination specific) when PDU_Format is below 240, PDU_2 (broadcast) otherwise.
        /// </summary>
        public PDUTypeEnum PDUType
        {
            get { return PDU_Format < 240 ? PDUTypeEnum.PDU_1 : PDUTypeEnum.PDU_2; }
        }

        /// <summary>
        /// SPNs carried by this PGN. Never null.
        /// </summary>
        public List<Spn> SPNs { get; } = new();

        /// <summary>
        /// Frames of this PGN, one per source and destination address. Never null.
        /// </summary>
        public FrameCollection InOutData { get; } = new();

        /// <summary>
        /// Key of one PGN instance on the bus: PGN number in bits 16 and up, source address in
        /// bits 8-15, destination address or group extension in bits 0-7. For example PGN 0xFECA
        /// from 0x10 to 0xFF gives 0xFECA10FF.
        /// </summary>
        public long HashID(byte sa, byte daOrGe)
        {
            return ((long)PGN_Number << 16) | ((long)sa << 8) | daOrGe;
        }

        /// <summary>
        /// Builds the 29-bit CAN identifier: priority in bits 26-28, extended data page in bit
        /// 25, data page in bit 24, PDU format in bits 16-23, PDU specific in bits 8-15, source
        /// address in bits 0-7. Priority 6 with PDU format 232 gives 0x18E8xxxx.
        /// </summary>
        public static uint BuildCanId(byte priority, byte edp, byte dp, byte pf, byte ps, byte sa)
        {
            return ((uint)(priority & 7) << 26)
                | ((uint)(edp & 1) << 25)
                | ((uint)(dp & 1) << 24)
                | ((uint)pf << 16)
                | ((uint)ps << 8)
                | sa;
        }
    }
}
