using System;
using System.Text;

namespace App.Grid
{
    /// <summary name="ItemValueFormatter">
    /// Turns SPN values into payload bytes and back. Positions are 0-based and multi-byte values
    /// are little-endian, as on J1939.
    /// </summary>
    internal static class ItemValueFormatter
    {
        /// <summary>
        /// Reads one value out of data: the bits from startBit of data[startByte] on, Bit_Length of
        /// them, little-endian, scaled as raw * Scaling + Offset. For example a 16-bit slot with
        /// scaling 0.125 at byte 3 of FF FF FF 40 1F gives 0x1F40 * 0.125 = 1000. Gives null for a
        /// null or text slot, a Bit_Length of 0 or less, or a field that does not fit in data.
        /// </summary>
        public static double? ExtractValue(SlotInfo slot, int startBit, byte[] data, int startByte)
        {
            if (slot == null || SlotChecker.IsTextSlot(slot) || slot.Bit_Length <= 0 || data == null)
            {
                return null;
            }
            if (startByte < 0 || startBit < 0)
            {
                return null;
            }
            int byteCount = (startBit + slot.Bit_Length + 7) / 8;
            if (startByte + byteCount > data.Length)
            {
                return null;
            }
            ulong raw = ReadBits(data, startByte, startBit, slot.Bit_Length);
            return raw * slot.Scaling + slot.Offset;
        }

        /// <summary>
        /// Decodes the value of spn found at byte offset position of data. A text slot gives the
        /// ASCII string of Length/8 bytes. Otherwise the raw value is max(1, Length/8) little-endian
        /// bytes (a Length below 8 takes its bits from StartPosBit of one byte), returned as the
        /// double raw * Scaling + Offset; without a slot the scaling is 1 and the offset 0. Gives
        /// null when the value runs past the end of data, or for a null SPN or data.
        /// </summary>
        public static object DecodeValue(Spn spn, byte[] data, int position)
        {
            if (spn == null || data == null || position < 0)
            {
                return null;
            }
            int length = spn.PropertiesSPN?.Length ?? 0;
            if (SlotChecker.IsTextSlot(spn.Slot))
            {
                int textBytes = Math.Max(0, length / 8);
                if (position + textBytes > data.Length)
                {
                    return null;
                }
                return Encoding.ASCII.GetString(data, position, textBytes);
            }
            int byteCount = Math.Max(1, length / 8);
            if (position + byteCount > data.Length)
            {
                return null;
            }
            ulong raw;
            if (length < 8)
            {
                int startBit = spn.PropertiesSPN?.StartPosBit ?? 0;
                raw = (ulong)(data[position] >> startBit) & Mask(length);
            }
            else
            {
                raw = ReadBits(data, position, 0, Math.Min(length, byteCount * 8));
            }
            double scaling = spn.Slot?.Scaling ?? 1.0;
            double offset = spn.Slot?.Offset ?? 0.0;
            return raw * scaling + offset;
        }

        /// <summary>
        /// Encodes value for spn as round((value - Offset) / Scaling), clamped to 0 ... 2^Length - 1,
        /// in max(1, Length/8) little-endian bytes. A Length below 8 gives one byte holding the raw
        /// value shifted up by StartPosBit. For example 1000 at 16 bits with scaling 0.125 gives
        /// 40 1F. Without a slot the scaling is 1 and the offset 0; a scaling of 0 encodes 0.
        /// </summary>
        public static byte[] EncodeValue(double value, Spn spn)
        {
            int length = spn?.PropertiesSPN?.Length ?? 0;
            double scaling = spn?.Slot?.Scaling ?? 1.0;
            double offset = spn?.Slot?.Offset ?? 0.0;
            double scaled = scaling != 0.0 ? Math.Round((value - offset) / scaling, MidpointRounding.AwayFromZero) : 0.0;
            ulong max = Mask(length);
            ulong raw;
            if (double.IsNaN(scaled) || scaled <= 0.0)
            {
                raw = 0;
            }
            else if (scaled >= max)
            {
                raw = max;
            }
            else
            {
                raw = (ulong)scaled;
            }
            if (length < 8)
            {
                int startBit = spn?.PropertiesSPN?.StartPosBit ?? 0;
                return new byte[] { (byte)(raw << startBit) };
            }
            byte[] result = new byte[length / 8];
            for (int i = 0; i < result.Length && i < 8; i++)
            {
                result[i] = (byte)(raw >> (8 * i));
            }
            return result;
        }

        /// <summary>
        /// Reads bitCount bits little-endian, starting at bit startBit of data[startByte]. Bits past
        /// the 64th are dropped. The caller checks that the bytes are there.
        /// </summary>
        private static ulong ReadBits(byte[] data, int startByte, int startBit, int bitCount)
        {
            int byteCount = (startBit + bitCount + 7) / 8;
            ulong raw = 0;
            for (int i = 0; i < byteCount; i++)
            {
                int shift = i * 8 - startBit;
                ulong b = data[startByte + i];
                if (shift < 0)
                {
                    raw |= b >> -shift;
                }
                else if (shift < 64)
                {
                    raw |= b << shift;
                }
            }
            return raw & Mask(bitCount);
        }

        /// <summary>
        /// Largest value of bitCount bits: 0 for 0 bits or less, all ones from 64 bits on.
        /// </summary>
        private static ulong Mask(int bitCount)
        {
            if (bitCount <= 0)
            {
                return 0;
            }
            if (bitCount >= 64)
            {
                return ulong.MaxValue;
            }
            return (1UL << bitCount) - 1;
        }
    }
}
