using System.Linq;
using SCReaderCE;

namespace WICReaderCE
{
    /// <summary>
    /// Diversifies keys in a key diversification (KDS) card, which answers in clear:
    ///   80 D0 key-set 01 Lc MK-number PAN-length PAN CSN 00 -> the 16-byte key
    /// Key set 1 holds the test mother keys, key set 2 the production ones.
    /// </summary>
    public class SCAuthentication : IAuthentication
    {
        private readonly ICard kdsCard;
        private readonly bool useProductionKeys;

        public SCAuthentication(ICard kdsCard, bool useProductionKeys)
        {
            this.kdsCard = kdsCard;
            this.useProductionKeys = useProductionKeys;
        }

        public void Initialize()
        {
        }

        public void Terminate()
        {
        }

        public byte[] GetDiversifiedKeyValue(byte[] PAN, MotherKey motherKey, byte[] data)
        {
            byte[] request = new byte[] { (byte)motherKey, (byte)PAN.Length }.Concat(PAN).Concat(data).ToArray();
            APDUResponse response = kdsCard.Transmit(new APDUCommand(0x80, 0xD0, (byte)(useProductionKeys ? 2 : 1), 0x01, request, 0x00));
            if (response.Status != 0x9000)
            {
                throw new WICCardResponseException("KDS card error: " + response.Status.ToString("X4"), response.Status);
            }
            return response.Data;
        }
    }
}
