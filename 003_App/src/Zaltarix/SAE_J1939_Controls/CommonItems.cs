/*
 * Static helpers shared by the grid controls. They format and parse hex text for addresses and
 * data, and they turn fonts into a pipe-separated string and back for saved settings. There are
 * two text search routines: the int overload finds a position and can walk forward or backward,
 * skipping occurrences that are not whole words, while the bool overload only tests whether a term
 * occurs. No helper keeps state between calls.
 */
using System;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Items;
using System.Drawing;
using System.Linq;

namespace Zaltarix.SAE_J1939_Controls
{
    public class CommonItems
    {
        /// <summary>
        /// FormatHexaByte(byte?) returns this text when no value is present.
        /// </summary>
        public static string NotSpec = "not specified";

        public const byte NULL_ADDRESS = 254;
        public const uint NO_PGN = 99000;

        public static string FormatHexaByte(string sa)
        {
            // Only a single digit is padded, so "A" becomes "0x0A". Longer input gets the prefix
            // unchanged.
            if (sa.Length == 1) sa = "0" + sa;
            sa = "0x" + sa;
            return sa;
        }

        /// <summary>
        /// format 0xhh
        /// </summary>
        public static byte FromFormattedHexaByte(string sa)
        {
            // When the text contains "0x", its first two characters are dropped before parsing, so
            // "0x1F" yields 31.
            if (sa.IndexOf("0x") > -1) sa = sa.Substring(2);
            byte retVal = 0;
            // A failed parse leaves retVal at 0, so invalid text and "0x00" both return 0.
            Byte.TryParse(sa, System.Globalization.NumberStyles.HexNumber,null, out retVal);
            return retVal;
        }

        public static string FormatHexaByte(byte addr)
        {
            return FormatHexaByte(addr.ToString("X"));
        }

        public static string FormatHexaByte(byte? addr)
        {
            // A null address is shown as NotSpec instead of a hex value.
            if (!addr.HasValue) return NotSpec;
            return FormatHexaByte(addr.Value.ToString("X"));
        }

        public static string FormatHexaString(string data, int length)
        {
            int L = data.Length;
            // Left-pads with zeros to the requested width, so "1F" with length 4 becomes "0x001F".
            // Text already that long or longer only gets the prefix.
            if (L < length)
            {
                for (int index = 0; index < (length - L); index++)
                {
                    data = "0" + data;
                };
            };
            data = "0x" + data;
            return data;
        }

        public static string FormatHexaString(string data)
        {
            // Pads to an even digit count so bytes stay paired, so "ABC" becomes "0x0ABC".
            if (data.Length % 2 > 0) data = "0" + data;
            data = "0x" + data;
            return data;
        }

        public static string FormatHexaStringSimple(string data)
        {
            if (data.Length % 2 > 0) data = "0" + data;

            return data;
        }

        public static System.Drawing.Font DefaultFont()
        {
            // Each call returns a new Font that the caller owns.
            return new System.Drawing.Font(new System.Drawing.FontFamily("Times New Roman"), 
                8.25F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
        }

        //     data               size              style               unit  font
        public static string FontToString(System.Drawing.Font font)
        {
            // Writes size, style, unit and family name in that order, for example
            // "8.25|Italic|Point|Times New Roman".
            return "" + font.Size.ToString() + "|" + font.Style.ToString() + "|" + font.Unit.ToString() + "|" + font.FontFamily.Name;
        }

        public static System.Drawing.Font FontFromString(string sizeStr, string styleStr, string unitStr, string familyStr)
        {
            double size = 0;
            SAE_Item_Base.ParseDouble(sizeStr, out size);
            float f_size = (float)size;

            FontStyle fs = FontStyle.Regular;
            // Style names are matched case-sensitively, but unit names are matched
            // case-insensitively.
            Enum.TryParse<FontStyle>(styleStr, out fs);

            GraphicsUnit gu = GraphicsUnit.Pixel;
            Enum.TryParse<GraphicsUnit>(unitStr, true, out gu);

            return new System.Drawing.Font(familyStr, f_size, fs, gu);
        }


        public static Font FontFromString(string data)
        {
            // Expects the four fields in the order FontToString writes them; the fourth field is
            // the family name.
            string[] strSplit = data.Split("|".ToCharArray());
            int index = 0;

            double size = 0;
            SAE_Item_Base.ParseDouble(strSplit[index], out size);
            float fSize = (float)size; index++;

            FontStyle fStyle = FontStyle.Regular;
            Enum.TryParse<FontStyle>(strSplit[index], out fStyle);
            index++;

            GraphicsUnit gUnit = GraphicsUnit.Pixel;
            Enum.TryParse<GraphicsUnit>(strSplit[index], true, out gUnit);
            index++;

            Font retVal = new Font(strSplit[index], fSize, fStyle, gUnit);
            if (retVal == null)
            {
                retVal = DefaultFont();
            };
            return retVal;
        }
        
        /// <summary>
        /// returns: -1 if search failed...
        /// </summary>
        public static int TextMatch(string findWhat, string findWhere, int startIdx, bool down, bool ignoreCase, bool wholeWord)
        {
            // Case folding uppercases both strings, and startIdx still refers to positions in
            // findWhere.
            if (ignoreCase)
            {
                findWhat = findWhat.ToUpper();
                findWhere = findWhere.ToUpper();
            };
            int foundIdx = -1;
            if (down)
            {
                // A downward search starts at startIdx. An upward search with LastIndexOf only
                // accepts occurrences that end at or before startIdx.
                foundIdx = findWhere.IndexOf(findWhat, startIdx);
            }
            else
            {
                foundIdx = findWhere.LastIndexOf(findWhat, startIdx);
            };
            if (wholeWord)
            {
                if (foundIdx != -1)
                {
                    // Only spaces and the ends of the string count as word boundaries, so
                    // punctuation next to the term makes it part of a word.
                    bool whole_left = (foundIdx == 0) || (findWhere[foundIdx-1] == ' ');
                    bool whole_right = ((foundIdx + findWhat.Length) >= findWhere.Length) ||
                        (findWhere[foundIdx+findWhat.Length] == ' ');
                    // If the occurrence sits inside a longer word, the search recurses past it:
                    // downward from foundIdx + 1, or upward from foundIdx + length - 2, which
                    // rules out occurrences starting at foundIdx or later. Example: "AB" searched
                    // upward in "AB XAB" from 5 first finds 4, rejected because 'X' precedes it;
                    // the call from 4 then finds 0, which is whole.
                    if (whole_left && whole_right) return foundIdx;
                    // Part of a longer word: search on past this occurrence.
                    else if (down || foundIdx + findWhat.Length > 1) return TextMatch(findWhat, findWhere, down ? foundIdx + 1 : foundIdx + findWhat.Length - 2, down, ignoreCase, wholeWord);
                    else return -1;
                }
                else return foundIdx;
            }
            else
            {
                return foundIdx;
            };
        }

        public static bool TextMatch(string findWhat, string findWhere, bool caseSensitive, bool wholeWord)
        {
            // If either string is null or empty, there is no match.
            if (string.IsNullOrEmpty(findWhat) || string.IsNullOrEmpty(findWhere)) return false;

            if (!caseSensitive)
            {
                findWhat = findWhat.ToUpper();
                findWhere = findWhere.ToUpper();
            };

            if (wholeWord)
            {
                // Padding both strings with spaces turns the whole-word test into a substring
                // test. "RPM" matches "ENGINE RPM" because " RPM " occurs in " ENGINE RPM ", but
                // it does not match "ENGINE RPMS".
                findWhat = " " + findWhat + " ";
                findWhere = " " + findWhere + " ";
            };
            return findWhere.Contains(findWhat);
        }
    }
}
