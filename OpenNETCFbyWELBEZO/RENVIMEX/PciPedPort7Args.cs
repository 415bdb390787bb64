/*
 * Passes received data to event handlers both as a raw byte array and as a string, each with its
 * length.
 */
namespace RENVIMEX
{
    using System;

    public class PciPedPort7Args : EventArgs
    {
        public int iDataLen;
        public byte[] bsData;
        public int iRecevStrDataLen;
        public string sRecevStrData;

        /// <summary>
        /// Both lengths are read from the arguments, so neither may be null; the array and string
        /// are stored as given.
        /// </summary>
        public PciPedPort7Args(byte[] InData, string sData)
        {
            this.iDataLen = InData.Length;
            this.bsData = InData;
            this.iRecevStrDataLen = sData.Length;
            this.sRecevStrData = sData;
        }

        public byte[] p_bGetData
        {
            get
            {
                return this.bsData;
            }
        }

        public string p_sGetData
        {
            get
            {
                return this.sRecevStrData;
            }
        }
    }
}
