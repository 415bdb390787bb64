using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SAMCE;
using SCReaderCE;

namespace WICReaderCE
{
    /// <summary>
    /// Diversifies keys in the SAM. Initialize presents the SAM PIN (through the terminal helper,
    /// or the PIN given); each key request names the SAM key set (slot and version) configured
    /// for the card's BIN, and the SAM returns the key encrypted under the provider's transport
    /// key. SAM commands (class 90):
    ///   90 20 00 00 08 PIN: the 4 PIN digits in ASCII, then 00s
    ///   90 D0 slot version Lc MK-number PAN-length PAN CSN 00: the 16-byte key, 3DES-ECB encrypted
    /// </summary>
    public class SAMAuthentication : IAuthentication
    {
        private const byte SAM_CLASS = 0x90, VERIFY = 0x20, DIVERSIFY = 0xD0;

        public class SAMKeySlot
        {
            public SAMKeySlot(string bin, byte samSlot, byte samVersion)
            {
                this.BIN = bin;
                this.SAMSlot = samSlot;
                this.SAMVersion = samVersion;
            }

            public string BIN { get; private set; }
            public byte SAMSlot { get; private set; }
            public byte SAMVersion { get; private set; }
        }

        private readonly List<SAMKeySlot> slots;
        private readonly ISecureMessageKeysProvider keysProvider;
        private readonly ICard sam;
        private readonly TerminalHelper terminalHelper;
        private readonly string pin;

        public SAMAuthentication(List<SAMKeySlot> slots, ISecureMessageKeysProvider keysProvider, ICard sam, TerminalHelper terminalHelper)
        {
            this.slots = slots;
            this.keysProvider = keysProvider;
            this.sam = sam;
            this.terminalHelper = terminalHelper;
        }

        public SAMAuthentication(List<SAMKeySlot> slots, ISecureMessageKeysProvider keysProvider, ICard sam, string pin)
            : this(slots, keysProvider, sam, (TerminalHelper)null)
        {
            this.pin = pin;
        }

        public void Initialize()
        {
            uint status;
            if (terminalHelper != null)
            {
                status = terminalHelper.DirectVerifyPin(sam, new byte[] { SAM_CLASS, VERIFY, 0x00, 0x00, 0x08 });
            }
            else
            {
                byte[] block = new byte[8];
                Encoding.ASCII.GetBytes(pin, 0, 4, block, 0);
                status = sam.Transmit(new APDUCommand(SAM_CLASS, VERIFY, 0x00, 0x00, block, 0x00)).Status;
            }
            Check(status);
        }

        public void Terminate()
        {
            sam.Disconnect();
        }

        public byte[] GetDiversifiedKeyValue(byte[] PAN, MotherKey motherKey, byte[] data)
        {
            string bin = BinaryUtils.ByteArrayToHexString(PAN).Replace(" ", "").TrimStart('0');
            SAMKeySlot slot = slots.FirstOrDefault(s => bin.StartsWith(s.BIN));
            if (slot == null)
            {
                throw new WICReaderException("No SAM key slot for the BIN of this card.");
            }

            byte[] request = new byte[] { (byte)motherKey, (byte)PAN.Length }.Concat(PAN).Concat(data).ToArray();
            APDUResponse response = sam.Transmit(new APDUCommand(SAM_CLASS, DIVERSIFY, slot.SAMSlot, slot.SAMVersion, request, 0x00));
            Check(response.Status);

            using (TripleDES des = TripleDES.Create())
            {
                des.Key = keysProvider.TransportKey;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                return des.CreateDecryptor().TransformFinalBlock(response.Data, 0, response.Data.Length);
            }
        }

        private static void Check(uint status)
        {
            if (status != 0x9000)
            {
                throw new WICReaderException("SAM Authentication error: " + status.ToString("X4"));
            }
        }
    }
}
