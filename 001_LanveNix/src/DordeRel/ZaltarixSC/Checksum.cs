using System.Text;

namespace DordeRel.ZaltarixSC
{
    /// <summary>
    /// Checksum carried in the licence files: CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320)
    /// over the UTF-8 bytes of the text.
    /// </summary>
    internal static class Checksum
    {
        private static readonly uint[] table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                t[n] = c;
            }
            return t;
        }

        /// <summary>
        /// seed is a previous result (0 to start), so GetChecksum(GetChecksum(0, a), b) equals
        /// GetChecksum(0, a + b). GetChecksum(0, "123456789") is 0xCBF43926.
        /// </summary>
        public static uint GetChecksum(uint seed, string s)
        {
            uint crc = ~seed;
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return ~crc;
        }
    }
}
