// Stand-in for the participant's WIC smart card: a plain ISO 7816-4 card whose ATR, files
// (by id; transparent content or records), secret codes with retry counters and
// internal-authenticate keys come from a card file (stubs/cards/*.xml). What it writes (UPDATE
// BINARY / RECORD, retry counters) is kept in that file. It answers:
//   00 A4 P1 00 02 FID   SELECT; P1 0 (MF) or 1 (DF) resets the verified codes, 2 selects an EF
//   00 B0 off Le / 00 D6 off Lc data   READ / UPDATE BINARY of the selected EF
//   00 B2 n 04 Le / 00 DC n 04 Lc data READ / UPDATE RECORD n of the selected EF
//   00 20 00 n 08 code   VERIFY secret code n: 9000; wrong 63Cx (x tries left); blocked 6983
//   00 2C 00 n Lc unblock-code new-code   RESET RETRY COUNTER of code n (its Unblock attribute)
//   00 88 0A k 08 data   INTERNAL AUTHENTICATE with key k: bytes 4-7 of 3DES(key, data)
//   00 CA P1 P2 Le       GET DATA of the data object with tag P1P2
// A file's Read / Update attribute names the secret code that must be verified first ("-":
// never allowed). A file with Counter="n" reads as the retry counter of code n: its number of
// tries, then one bit set per failed try.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SAMCE;

namespace SCReaderCE
{
    internal class SimulatedCard
    {
        private readonly string path;
        private readonly XDocument doc;
        private readonly HashSet<int> verified = new HashSet<int>();
        private XElement selectedEF;

        public SimulatedCard(string path)
        {
            this.path = path;
            this.doc = XDocument.Load(path);
        }

        public byte[] Atr
        {
            get { return SimulatedSam.Hex((string)doc.Root.Attribute("Atr")); }
        }

        public byte[] Answer(APDUCommand c, out uint status)
        {
            byte[] none = new byte[0];
            int offset = c.P1 << 8 | c.P2;
            status = 0x9000;
            switch (c.Ins)
            {
                case 0xA4:
                    XElement file = Find("File", "Id", BitConverter.ToString(c.Data).Replace("-", ""));
                    if (file == null)
                        status = 0x6A82;
                    else if (c.P1 == 2)
                        selectedEF = file;
                    else
                    {
                        selectedEF = null;
                        verified.Clear();
                    }
                    return none;
                case 0xB0:
                case 0xD6:
                case 0xB2:
                case 0xDC:
                    bool update = c.Ins == 0xD6 || c.Ins == 0xDC;
                    bool records = c.Ins == 0xB2 || c.Ins == 0xDC;
                    status = Access(update ? "Update" : "Read");
                    if (status == 0x9000 && records != selectedEF.Elements("Record").Any())
                        status = 0x6981;
                    if (status != 0x9000)
                        return none;
                    if (records)
                    {
                        XElement record = selectedEF.Elements("Record").ElementAtOrDefault(c.P1 - 1);
                        if (record == null)
                        {
                            status = 0x6A83;
                            return none;
                        }
                        if (!update)
                            return Take(SimulatedSam.Hex(record.Value), 0, c.Le);
                        record.Value = Hex(c.Data);
                    }
                    else
                    {
                        byte[] content = Content(selectedEF);
                        if (!update)
                            return Take(content, offset, c.Le);
                        Array.Resize(ref content, Math.Max(content.Length, offset + c.Data.Length));
                        Array.Copy(c.Data, 0, content, offset, c.Data.Length);
                        selectedEF.Value = Hex(content);
                    }
                    doc.Save(path);
                    return none;
                case 0x20:
                    XElement code = Find("Code", "Number", c.P2.ToString());
                    int left = code == null ? 0 : (int)code.Attribute("Left");
                    status = code == null ? 0x6A88u : left == 0 ? 0x6983u : 0x9000u;
                    if (status != 0x9000)
                        return none;
                    bool right = SimulatedSam.Hex(code.Value).SequenceEqual(c.Data);
                    code.SetAttributeValue("Left", right ? (int)code.Attribute("Tries") : left - 1);
                    doc.Save(path);
                    if (right)
                        verified.Add(c.P2);
                    else
                        status = 0x63C0u | (uint)(left - 1);
                    return none;
                case 0x2C:
                    XElement locked = Find("Code", "Number", c.P2.ToString());
                    byte[] unblock = locked == null ? new byte[0] : SimulatedSam.Hex((string)locked.Attribute("Unblock") ?? "");
                    if (unblock.Length == 0 || !c.Data.Take(unblock.Length).SequenceEqual(unblock))
                    {
                        status = 0x6982;
                        return none;
                    }
                    locked.Value = Hex(c.Data.Skip(unblock.Length).ToArray());
                    locked.SetAttributeValue("Left", (int)locked.Attribute("Tries"));
                    doc.Save(path);
                    return none;
                case 0x88:
                    XElement key = Find("Key", "Ref", c.P2.ToString());
                    if (key == null)
                    {
                        status = 0x6A88;
                        return none;
                    }
                    return SimulatedSam.TripleDes(SimulatedSam.Hex(key.Value), c.Data, true).Skip(4).Take(4).ToArray();
                case 0xCA:
                    XElement data = Find("Data", "Tag", offset.ToString("X4"));
                    if (data == null)
                    {
                        status = 0x6A88;
                        return none;
                    }
                    return Take(SimulatedSam.Hex(data.Value), 0, c.Le);
                default:
                    status = 0x6D00;
                    return none;
            }
        }

        private XElement Find(string element, string attribute, string value)
        {
            return doc.Root.Elements(element).FirstOrDefault(e => (string)e.Attribute(attribute) == value);
        }

        private uint Access(string operation)
        {
            if (selectedEF == null)
                return 0x6986;
            string code = (string)selectedEF.Attribute(operation);
            return code == null || (code != "-" && verified.Contains(int.Parse(code))) ? 0x9000u : 0x6982u;
        }

        private byte[] Content(XElement file)
        {
            XAttribute counter = file.Attribute("Counter");
            if (counter == null)
                return SimulatedSam.Hex(file.Value);
            XElement code = Find("Code", "Number", counter.Value);
            int tries = (int)code.Attribute("Tries");
            return new byte[] { (byte)tries, (byte)((1 << (tries - (int)code.Attribute("Left"))) - 1) };
        }

        /// <summary>
        /// Le bytes from offset on; Le 0 means all that is there.
        /// </summary>
        private static byte[] Take(byte[] data, int offset, byte le)
        {
            return data.Skip(offset).Take(le == 0 ? data.Length : le).ToArray();
        }

        private static string Hex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
    }
}
