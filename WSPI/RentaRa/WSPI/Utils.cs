/*
 * Converts between hexadecimal text and bytes, two characters per byte, writing uppercase digits.
 */
using System;
using System.Text;

namespace RentaRa.WSPI
{
    class Utils
    {
        public static byte[] HexStringToByteArray(String HexString)
        {
            int length = HexString.Length;
            byte[] ByteArray = new byte[length / 2];

            for (int i = 0; i < length; i += 2)
            {
                // Each pair of characters becomes one byte, so "0AFF" gives {0x0A, 0xFF}; with an
                // odd length the last Substring call throws.
                ByteArray[i / 2] = Convert.ToByte(HexString.Substring(i, 2), 16);
            }

            return ByteArray;
        }

        public static string ByteArrayToHexString(byte[] array)
        {
            StringBuilder HexString = new StringBuilder();
            foreach (byte b in array)
            {
                // The X2 format pads to two uppercase digits, so 10 becomes "0A".
                HexString.Append(b.ToString("X2"));
            }
            return HexString.ToString();
        }
    }
}
