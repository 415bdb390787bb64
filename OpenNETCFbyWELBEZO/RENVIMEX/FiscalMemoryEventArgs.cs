/*
 * Carries received bytes to event handlers with a status byte and two lengths, and shows them as
 * ASCII text or as hex.
 */
namespace RENVIMEX
{
    using System;

    public class FiscalMemoryEventArgs : EventArgs
    {
        public byte iStatusCode;
        public int iDataLen;
        public byte[] bsData;
        public byte[] bsRecvAllData;
        public int iRecvAllDataLen;

        /// <summary>
        /// Raw-only form: the status is 0, and bsData stays null with iDataLen 0, so the hex view
        /// is the only one that has data.
        /// </summary>
        public FiscalMemoryEventArgs(byte[] InData)
        {
            this.iStatusCode = 0;
            this.iRecvAllDataLen = InData.Length;
            this.bsRecvAllData = InData;
        }

        /// <summary>
        /// InDataLen becomes the length the hex view uses, and bsLen becomes iDataLen; both byte
        /// fields refer to the same InData array.
        /// </summary>
        public FiscalMemoryEventArgs(byte InStatusCode, int InDataLen, byte[] InData, int bsLen)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = bsLen;
            this.bsData = InData;
            this.iRecvAllDataLen = InDataLen;
            this.bsRecvAllData = InData;
        }

        public string p_sGetData
        {
            get
            {
                return BasePort.ASCIIGetString(this.bsData);
            }
        }

        public string p_sGetHexString
        {
            get
            {
                return ByteArrayToHexString(this.bsRecvAllData, this.iRecvAllDataLen);
            }
        }

        public static string ByteArrayToHexString(byte[] btBytes)
        {
            return ByteArrayToHexString(btBytes, btBytes.Length);
        }

        public static string ByteArrayToHexString(byte[] btBytes, int iDataLength)
        {
            return SystemUtil.ByteArrayToHexString(btBytes, iDataLength);
        }
    }
}
