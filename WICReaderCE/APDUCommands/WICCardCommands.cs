namespace WICReaderCE.APDUCommands
{
    /// <summary>
    /// The WIC card's command set, ISO 7816-4 encoded (class 00).
    /// </summary>
    internal class WICCardCommands
    {
        internal const byte SELECT = 0xA4, READ_BINARY = 0xB0, UPDATE_BINARY = 0xD6, READ_RECORD = 0xB2,
            UPDATE_RECORD = 0xDC, VERIFY = 0x20, CHANGE_REFERENCE_DATA = 0x24, RESET_RETRY_COUNTER = 0x2C,
            INTERNAL_AUTHENTICATE = 0x88, GET_DATA = 0xCA;

        /// <summary>
        /// Tag of the pre-issuing data object (GET DATA).
        /// </summary>
        private const ushort PREISSUING_DATA_TAG = 0x9F7F;

        /// <summary>
        /// mode: 0 the MF, 1 a DF, 2 an EF (SELECT P1).
        /// </summary>
        public APDUBaseCommand SelectFile(ushort fileId, int mode)
        {
            return new APDUBaseCommand(SELECT, (byte)mode, 0x00, new byte[] { (byte)(fileId >> 8), (byte)fileId }, 0x00);
        }

        public APDUBaseCommand ReadBinary(ushort offset, byte length)
        {
            return new APDUBaseCommand(READ_BINARY, (byte)(offset >> 8), (byte)offset, null, length);
        }

        public APDUBaseCommand UpdateBinary(ushort offset, byte[] data)
        {
            return new APDUBaseCommand(UPDATE_BINARY, (byte)(offset >> 8), (byte)offset, data, 0x00);
        }

        public APDUBaseCommand ReadRecord(byte recordNumber, byte length)
        {
            return new APDUBaseCommand(READ_RECORD, recordNumber, 0x04, null, length);
        }

        public APDUBaseCommand UpdateRecord(byte recordNumber, byte[] data)
        {
            return new APDUBaseCommand(UPDATE_RECORD, recordNumber, 0x04, data, 0x00);
        }

        public APDUBaseCommand Verify(byte secretCodeNumber, byte[] secretCode)
        {
            return new APDUBaseCommand(VERIFY, 0x00, secretCodeNumber, secretCode, 0x00);
        }

        /// <summary>
        /// CHANGE REFERENCE DATA (current code, new code) or, to unlock, RESET RETRY COUNTER
        /// (unblock code, new code).
        /// </summary>
        public APDUBaseCommand ChangeCode(byte keyNumber, byte[] currentCode, byte[] newCode, bool unlock)
        {
            byte[] data = new byte[currentCode.Length + newCode.Length];
            currentCode.CopyTo(data, 0);
            newCode.CopyTo(data, currentCode.Length);
            return new APDUBaseCommand(unlock ? RESET_RETRY_COUNTER : CHANGE_REFERENCE_DATA, 0x00, keyNumber, data, 0x00);
        }

        /// <summary>
        /// algorithm goes in P1, the key reference in P2.
        /// </summary>
        public APDUBaseCommand InternalAuthenticate(byte keyReference, byte algorithm, byte[] data)
        {
            return new APDUBaseCommand(INTERNAL_AUTHENTICATE, algorithm, keyReference, data, 0x00);
        }

        public APDUBaseCommand PreissuingData()
        {
            return new APDUBaseCommand(GET_DATA, PREISSUING_DATA_TAG >> 8, PREISSUING_DATA_TAG & 0xFF, null, 0x00);
        }

        /// <summary>
        /// The 2 bytes of the selected EF_CARD_SC: [0] low nibble the PIN's tries, [1] one bit per
        /// failed try.
        /// </summary>
        public APDUBaseCommand ApplicationData()
        {
            return ReadBinary(0, 2);
        }
    }
}
