// Stand-in for the SAM (the terminal's security module in the SAM reader slot): a simulated SAM
// whose PIN, retry counter and mother keys come from a SAM file (stubs/cards/sam.xml); the retry
// counter it changes is written back to that file. It answers:
//   90 20 00 00 08 <PIN block>        verify the SAM PIN (4 ASCII digits, then 00s): 9000; wrong
//                                     63Cx (x tries left); blocked 6383
//   90 D0 <set> <version> Lc <MK number, PAN length, PAN, CSN> 00
//                                     diversified key of that mother key for that card, 3DES-ECB
//                                     encrypted under the key set's transport key (needs the PIN)
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace SAMCE
{
    public class SimulatedSam
    {
        private readonly string path;
        private readonly XDocument doc;
        private bool pinVerified;

        public SimulatedSam(string path)
        {
            this.path = path;
            this.doc = XDocument.Load(path);
        }

        public byte[] Answer(byte ins, byte p1, byte p2, byte[] data, out uint status)
        {
            XElement sam = doc.Root;
            if (ins == 0x20)
            {
                int left = (int)sam.Attribute("Left");
                byte[] block = new byte[8];
                System.Text.Encoding.ASCII.GetBytes((string)sam.Attribute("Pin"), 0, 4, block, 0);
                if (left == 0)
                    status = 0x6383;
                else
                {
                    pinVerified = data != null && data.SequenceEqual(block);
                    left = pinVerified ? (int)sam.Attribute("Tries") : left - 1;
                    sam.SetAttributeValue("Left", left);
                    doc.Save(path);
                    status = pinVerified ? 0x9000u : 0x63C0u | (uint)left;
                }
                return new byte[0];
            }
            if (ins != 0xD0)
            {
                status = 0x6D00;
                return new byte[0];
            }
            XElement keySet = sam.Elements("KeySet").FirstOrDefault(k => (int)k.Attribute("Slot") == p1 && (int)k.Attribute("Version") == p2);
            XElement key = keySet == null ? null : keySet.Elements("Key").FirstOrDefault(k => (int)k.Attribute("Number") == data[0]);
            status = !pinVerified ? 0x6982u : key == null ? 0x6A88u : 0x9000u;
            if (status != 0x9000)
                return new byte[0];
            byte[] pan = data.Skip(2).Take(data[1]).ToArray();
            byte[] csn = data.Skip(2 + data[1]).ToArray();
            return TripleDes(Hex((string)keySet.Attribute("Transport")), Diversify(Hex(key.Value), pan, csn), true);
        }

        /// <summary>
        /// Key diversification of the WIC key scheme: Y = the last 8 bytes of the PAN XOR the last
        /// 8 bytes of the CSN (each left-padded with zeros); key = 3DES(MK, Y) || 3DES(MK, NOT Y).
        /// </summary>
        private static byte[] Diversify(byte[] motherKey, byte[] pan, byte[] csn)
        {
            byte[] y = new byte[16];
            for (int i = 0; i < 8; i++)
            {
                y[i] = (byte)(Tail(pan, i) ^ Tail(csn, i));
                y[8 + i] = (byte)~y[i];
            }
            return TripleDes(motherKey, y, true);
        }

        private static byte Tail(byte[] data, int i)
        {
            int at = data.Length - 8 + i;
            return at >= 0 ? data[at] : (byte)0;
        }

        /// <summary>
        /// 2-key 3DES-EDE in ECB mode over whole 8-byte blocks.
        /// </summary>
        public static byte[] TripleDes(byte[] key, byte[] data, bool encrypt)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = key;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                ICryptoTransform t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
                return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] Hex(string hex)
        {
            hex = new string(hex.Where(Uri.IsHexDigit).ToArray());
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }
    }
}
