/*
 * Helpers for card data: a one-block 3DES encryption, a Luhn check over a digit string, and the
 * two conversions between a field's raw bytes and its string value. Both conversions switch on the
 * field's Format. For dates, both count days from a reference date.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;

namespace WICReaderCE
{
    internal static class WICReaderUtils
    {
        /// <summary>
        /// One 8-byte block under 2-key 3DES-EDE (ECB), with the first 16 bytes of key.
        /// </summary>
        public static byte[] TripleDES_16(byte[] key, byte[] data)
        {
            byte[] key16 = new byte[16];
            // Only the first 16 bytes of key are used; a shorter key makes Array.Copy throw.
            Array.Copy(key, key16, 16);
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = key16;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                // Only the first 8 bytes of data are encrypted, and with no padding the result is
                // exactly one 8-byte block.
                return des.CreateEncryptor().TransformFinalBlock(data, 0, 8);
            }
        }

        /// <summary>
        /// Luhn sum of the digits, modulo 10: 0 when the last digit is a valid check digit.
        /// </summary>
        public static int CalculateLUN(string digits)
        {
            int sum = 0;
            bool doubled = false;
            // Walks from the right, doubling every second digit starting with the one left of the
            // last; a doubled digit over 9 counts as that value minus 9. For "79927398713" the sum
            // is 70, so the result is 0.
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                int digit = digits[i] - '0';
                if (doubled)
                {
                    digit *= 2;
                    sum += digit > 9 ? digit - 9 : digit;
                }
                else
                {
                    sum += digit;
                }
                doubled = !doubled;
            }
            return sum % 10;
        }

        public static string ConvertToString(byte[] data, Field field, DateTime referenceDate)
        {
            switch (field.Format)
            {
                case FieldFormat.Date:
                    // The first two bytes are a signed big-endian day offset from referenceDate:
                    // 00 0A is ten days after it, and FF FF is the day before.
                    return referenceDate.AddDays((short)(data[0] << 8 | data[1])).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case FieldFormat.Number:
                    ulong number = 0;
                    foreach (byte b in data)
                    {
                        // Big-endian: bytes 01 02 give 258; with more than 8 bytes, the leading
                        // ones are shifted out.
                        number = number << 8 | b;
                    }
                    return number.ToString(CultureInfo.InvariantCulture);
                default:
                    string digits = BitConverter.ToString(data).Replace("-", "");
                    // Other formats give the bytes as uppercase hex digits, so 12 34 5F gives
                    // "12345F". When Digits is set, only that many rightmost digits are kept, so
                    // Digits 5 gives "2345F".
                    return field.Digits > 0 ? digits.Substring(digits.Length - field.Digits) : digits;
            }
        }

        /// <summary>
        /// Exactly field.Length bytes; digits are zero-padded on the left.
        /// </summary>
        public static byte[] ConvertToByteArray(string value, Field field, DateTime referenceDate)
        {
            byte[] result = new byte[field.Length];
            switch (field.Format)
            {
                case FieldFormat.Date:
                    // Days are counted from the date part of referenceDate, and only their low 16
                    // bits are written, big-endian, so the day before it becomes FF FF.
                    int days = (DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture) - referenceDate.Date).Days;
                    result[0] = (byte)(days >> 8);
                    result[1] = (byte)days;
                    break;
                case FieldFormat.Number:
                    ulong number = ulong.Parse(value, CultureInfo.InvariantCulture);
                    // Fills from the last byte, so 258 in a 3-byte field gives 00 01 02; high
                    // bytes that do not fit are dropped.
                    for (int i = result.Length - 1; i >= 0; i--, number >>= 8)
                    {
                        result[i] = (byte)number;
                    }
                    break;
                default:
                    // Pads to two hex digits per byte, so "123" in a 2-byte field becomes "0123"
                    // and gives 01 23.
                    string digits = value.PadLeft(2 * result.Length, '0');
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = Convert.ToByte(digits.Substring(2 * i, 2), 16);
                    }
                    break;
            }
            return result;
        }
    }
}
