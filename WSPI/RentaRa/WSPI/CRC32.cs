using System.Text;

namespace RentaRa.WSPI
{
    /// <summary>
    /// CRC-32 (IEEE 802.3) of a text's ASCII bytes.
    /// </summary>
    class CRC32
    {
        public uint StringCRC(string text)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(Encoding.ASCII.GetBytes(text));
        }
    }
}
