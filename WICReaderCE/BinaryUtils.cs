using System;

namespace WICReaderCE
{
    public static class BinaryUtils
    {
        /// <summary>
        /// For logs: "0A 1F", or an empty string for null.
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            return data == null ? string.Empty : BitConverter.ToString(data).Replace("-", " ");
        }
    }
}
