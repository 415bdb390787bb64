/*
 * Converts between digit strings and bytes: it packs decimal digits as BCD and writes bytes as
 * hex.
 */
using System;

namespace UI.Helpers
{
    public static class BinaryHelper
    {
        /// <summary>
        /// Packs two decimal digits a byte: "240305" gives 24 03 05.
        /// </summary>
        public static byte[] StringToBCD(string digits)
        {
            // The length is halved, so an odd final digit is dropped: "12345" gives 12 34.
            byte[] bcd = new byte[digits.Length / 2];
            for (int i = 0; i < bcd.Length; i++)
                bcd[i] = (byte)(((digits[2 * i] - '0') << 4) | (digits[2 * i + 1] - '0'));
            return bcd;
        }

        public static string ByteArrayToHexString(byte[] bytes)
        {
            // The dashes are stripped, so {0x24, 0x03} gives "2403".
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}
