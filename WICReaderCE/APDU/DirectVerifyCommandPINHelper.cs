using SCReaderCE;

namespace WICReaderCE.APDU
{
    /// <summary>
    /// Builds the block a reader with its own PIN pad runs: the entry time-out in seconds, then
    /// the header of VERIFY of the user PIN (secret code 0), to which the reader appends the 8
    /// PIN bytes, zero-padded on the left as WicReader.VerifyUserPin sends them.
    /// </summary>
    public static class DirectVerifyCommandPINHelper
    {
        public static byte[] GetVerifyPinCommand(ICardTerminal terminal, byte timeoutSeconds)
        {
            return new byte[] { timeoutSeconds, 0x00, 0x20, 0x00, 0x00, 0x08 };
        }
    }
}
