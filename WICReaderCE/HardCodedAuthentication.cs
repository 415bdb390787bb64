namespace WICReaderCE
{
    /// <summary>
    /// Diversifies keys in software from built-in TEST mother keys: mother key n is the 16 bytes
    /// n0 n1 ... nF (e.g. MKAUTH, 0x0B: B0 B1 ... BF). The simulated SAM and the sample cards in
    /// stubs/ hold the same keys; production keys live only in a SAM.
    /// </summary>
    public class HardCodedAuthentication : IAuthentication
    {
        public void Initialize()
        {
        }

        public void Terminate()
        {
        }

        public byte[] GetDiversifiedKeyValue(byte[] PAN, MotherKey motherKey, byte[] data)
        {
            byte[] key = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                key[i] = (byte)((int)motherKey << 4 | i);
            }

            // Y = the last 8 bytes of the PAN XOR the last 8 bytes of the CSN, each left-padded
            // with zeros; the key is 3DES(MK, Y) || 3DES(MK, NOT Y).
            byte[] y = new byte[8], notY = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                y[i] = (byte)(Tail(PAN, i) ^ Tail(data, i));
                notY[i] = (byte)~y[i];
            }

            byte[] result = new byte[16];
            WICReaderUtils.TripleDES_16(key, y).CopyTo(result, 0);
            WICReaderUtils.TripleDES_16(key, notY).CopyTo(result, 8);
            return result;
        }

        private static byte Tail(byte[] data, int i)
        {
            int at = data.Length - 8 + i;
            return at >= 0 ? data[at] : (byte)0;
        }
    }
}
