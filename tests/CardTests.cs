/*
 * Runs the card jobs end to end against card files in a per-test folder. Each test copies the
 * sample SAM and a participant card into reader slot folders, writes adjusted settings, then
 * drives WICRegisterService through session start, card connect, PIN entry, balance read and
 * debit. CardTestHelper takes the terminal's place in the service, so outcomes are checked both in
 * the recorded display text and in the card XML the service writes back. The service is a
 * singleton and the helper's lists are static, so the constructor resets this shared state and
 * Dispose closes the session. A few tests skip the service and open WicReader directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using RentaRa.WSPI;
using SAMCE;
using SCReaderCE;
using WICReaderCE;
using WICReaderCE.WICFiles;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal helper the test settings name in place of the program's: it keeps what the
    /// participant's display shows, enters the queued PINs (then cancels) and presents the SAM
    /// PIN 1234 as the program's helper does.
    /// </summary>
    public class CardTestHelper : TerminalHelper
    {
        /// <summary>
        /// Static so the instance the service builds from the type named in wspi.xml and the tests
        /// share one list. Every message is appended, so Last() is the current screen and Contains
        /// means "shown at some point".
        /// </summary>
        public static readonly List<string> Display = new List<string>();
        /// <summary>
        /// Tests enqueue PINs before calling AuthenticateUser; the constructor empties it so no PIN
        /// carries over between tests.
        /// </summary>
        public static readonly Queue<string> Pins = new Queue<string>();

        public override void WriteDisplay(ICardTerminal cardTerminal, string message) { Display.Add(message); }
        public override void ReleaseDisplay(ICardTerminal cardTerminal) { }
        /// <summary>
        /// Always ENTER_FUNCTION, so any prompt waiting on a key goes on without input.
        /// </summary>
        public override KeyPad GetKey(ICardTerminal cardTerminal, string message, ushort waitTime) { return KeyPad.ENTER_FUNCTION; }

        /// <summary>
        /// The caller's command is ignored and a verify APDU is sent with the four PIN bytes padded
        /// by four zero bytes to eight. The service sees the card's status word, which is how a SAM
        /// expecting another PIN fails session start.
        /// </summary>
        public override uint DirectVerifyPin(ICard card, byte[] command)
        {
            return card.Transmit(new APDUCommand(0x90, 0x20, 0x00, 0x00, new byte[] { 0x31, 0x32, 0x33, 0x34, 0, 0, 0, 0 }, 0x00)).Status;
        }

        public override PinResult GetPin(string message, ushort waitTime)
        {
            // One dequeued PIN per prompt. An empty queue reports Cancelled, so enqueuing n PINs
            // allows at most n tries before the prompt is cancelled.
            return Pins.Count > 0 ? new PinResult { PIN = Pins.Dequeue() } : new PinResult { Cancelled = true };
        }
    }

    /// <summary>
    /// The card jobs through WICRegisterService as the program calls it, with the shipped
    /// settings, against copies of the sample cards in the simulated reader.
    /// </summary>
    public class CardTests : IDisposable
    {
        /// <summary>
        /// The PAN of the sample participant card. The Luhn test alters its last digit in the card
        /// file, and the hot card test lists it.
        /// </summary>
        private const string PAN = "6100010000012349";
        /// <summary>
        /// Read once when the class is first used, so every balance read and the hot card day count
        /// in a run use the same day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own folder for reader slots,
        /// settings and hot card lists; Dispose deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cardtests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The program's singleton: its session and callback outlive this instance, which is why
        /// Dispose closes and clears them.
        /// </summary>
        private readonly WICRegisterService service = WICRegisterService.Instance;
        private readonly string root;

        public CardTests()
        {
            // BaseDirectory ends with a separator, and GetDirectoryName of "x/bin/" returns
            // "x/bin" itself. The separator is therefore trimmed first so each pass climbs one
            // level, until the folder holding the solution file is reached.
            root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "WICTerminal.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string data = Path.Combine(root, "WSPI", "data");

            // Set before any session starts so the reader finds its slots under this test's
            // folder: slot0 holds the participant card, slot1 the SAM.
            Environment.SetEnvironmentVariable("WIC_READER_FOLDER", Path.Combine(dir, "reader"));
            Directory.CreateDirectory(Slot(0));
            Directory.CreateDirectory(Slot(1));
            Directory.CreateDirectory(Path.Combine(dir, "hcl"));
            File.Copy(Path.Combine(root, "stubs", "cards", "sam.xml"), Path.Combine(Slot(1), "sam.xml"));
            // Four edits to the shipped settings: the terminal helper becomes CardTestHelper, the
            // folders point into this test and the repository data, and every "2000" value becomes
            // "0". The HCL path must be replaced before the shorter data path that prefixes it. In
            // the other order it would turn into the data folder plus "\HCL".
            File.WriteAllText(Path.Combine(dir, "wspi.xml"), File.ReadAllText(Path.Combine(data, "wspi.xml"))
                .Replace("UI.Helpers.WELBEZOTerminalHelper, UI", "Tests.CardTestHelper, Tests")
                .Replace(@"\FileBox\MWICData\HCL", Path.Combine(dir, "hcl"))
                .Replace(@"\FileBox\MWICData", data)
                .Replace("\"2000\"", "\"0\""));
            // InitiateSession is given dir, so the phrases file sits beside wspi.xml there.
            File.Copy(Path.Combine(data, "terminalphrases.xml"), Path.Combine(dir, "terminalphrases.xml"));
            // These lists are static and still hold the previous test's messages and PINs.
            CardTestHelper.Display.Clear();
            CardTestHelper.Pins.Clear();
            // The cashier acknowledges the result and the participant takes the card out.
            service.HitToContinueCallback = code => File.Move(CardFile, RemovedFile);
        }

        /// <summary>
        /// The session is closed before the folder is deleted, since the card files it works on
        /// live inside it. The callback is cleared so a later user of the singleton does not run
        /// this instance's file move.
        /// </summary>
        public void Dispose()
        {
            service.CloseSession();
            service.HitToContinueCallback = null;
            Directory.Delete(dir, true);
        }

        private string Slot(int n) { return Path.Combine(dir, "reader", "slot" + n); }
        /// <summary>
        /// Taking the card out means moving this file to RemovedFile, which keeps the last content
        /// the service wrote.
        /// </summary>
        private string CardFile { get { return Path.Combine(Slot(0), "card.xml"); } }
        private string RemovedFile { get { return Path.Combine(dir, "removed.xml"); } }

        /// <summary>
        /// change works on the raw XML text, so a replacement that matches nothing leaves the card
        /// unchanged without error.
        /// </summary>
        private void Insert(string sample = "participant.xml", Func<string, string> change = null)
        {
            string card = File.ReadAllText(Path.Combine(root, "stubs", "cards", sample));
            File.WriteAllText(CardFile, change == null ? card : change(card));
        }

        private WSPI_RETURN_CODE Start()
        {
            return service.InitiateSession(PROCESSING_MODE.NORMAL, dir);
        }

        /// <summary>
        /// Session start must succeed, but the connect result is returned so tests can check
        /// refusals.
        /// </summary>
        private WSPI_RETURN_CODE Connect(out STATUS_CHANGE_CODE status)
        {
            string pan;
            DateTime authorizationDate;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Start());
            return service.ConnectCard(out pan, out authorizationDate, out status);
        }

        /// <summary>
        /// Ends with the session past PIN entry using the card's correct PIN; balance and debit
        /// tests start here.
        /// </summary>
        private void ConnectAndAuthenticate()
        {
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Connect(out status));
            CardTestHelper.Pins.Enqueue("1234");
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, service.AuthenticateUser(out status));
        }

        /// <summary>
        /// Gathers ReadBalance's out values in one object; issuing entity and date are read but not
        /// kept.
        /// </summary>
        private class Balance
        {
            public WSPI_RETURN_CODE Result;
            public List<WICItemStructure> Items;
            public string Reference;
            public DateTime First, End;
            public NextMonthBenefits Next;
        }

        private Balance ReadBalance(bool newTransaction)
        {
            Balance balance = new Balance();
            string issuingEntity;
            DateTime issuingDate;
            STATUS_CHANGE_CODE status;
            balance.Result = service.ReadBalance(Today, newTransaction, out balance.End, out balance.First, out issuingEntity, out issuingDate,
                out balance.Reference, out balance.Items, out balance.Next, out status);
            return balance;
        }

        /// <summary>
        /// The whole path of a sale. Connect, PIN and a balance read with newTransaction true give
        /// the reference that DebitBalance needs, and the returned signature is handed back for
        /// inspection.
        /// </summary>
        private byte[] Debit(params WICItemStructure[] items)
        {
            ConnectAndAuthenticate();
            Balance balance = ReadBalance(true);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, balance.Result);
            byte[] signature;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, service.DebitBalance(balance.Reference, items.ToList(), out signature));
            return signature;
        }

        /// <summary>
        /// The card reader library on its own, with the built-in test keys.
        /// </summary>
        private static WicReader OpenReader()
        {
            // Opens a new connection on each call, so a test that inserts another card must open
            // the reader again.
            WicReader reader = new WicReader(CardTerminals.Instance.GetTerminal("ICC Terminal #: 0").Connect());
            reader.OpenSession();
            return reader;
        }

        /// <summary>
        /// Loads the file fresh on each call. First throws when no element matches, which fails the
        /// test.
        /// </summary>
        internal static XElement CardElement(string file, string element, string attribute, string value)
        {
            return XDocument.Load(file).Root.Elements(element).First(e => (string)e.Attribute(attribute) == value);
        }

        /// <summary>
        /// Record n (1-based) of a card file's EF, or its transparent content when n is 0.
        /// </summary>
        internal static byte[] CardData(string file, string fileId, int n)
        {
            XElement ef = CardElement(file, "File", "Id", fileId);
            // ElementAt throws when the EF has fewer than n records.
            return SimulatedSam.Hex(n == 0 ? ef.Value : ef.Elements("Record").ElementAt(n - 1).Value);
        }

        /// <summary>
        /// BitConverter.ToString gives "02-01" for bytes 0x02, 0x01; removing the dashes gives
        /// "0201", the form the card files and expectations use.
        /// </summary>
        internal static string Hex(IEnumerable<byte> data)
        {
            return BitConverter.ToString(data.ToArray()).Replace("-", "");
        }

        [Fact]
        public void InitiateSessionLoadsTheShippedSettingsAndShowsTheWaitScreen()
        {
            // With no card inserted, session start ends on this screen.
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Start());
            Assert.Equal("WAIT FOR CASHIER", CardTestHelper.Display.Last());
        }

        [Fact]
        public void AWrongSamPinStopsTheSessionWithTheSamStatus()
        {
            // The SAM file now expects a PIN other than the fixed one the helper presents. The
            // setup error message carries the SAM's status word.
            string sam = Path.Combine(Slot(1), "sam.xml");
            File.WriteAllText(sam, File.ReadAllText(sam).Replace("Pin=\"1234\"", "Pin=\"9999\""));
            Assert.Equal(WSPI_RETURN_CODE.WSPI_SETUP_ERROR, Start());
            Assert.Equal("SAM Authentication error: 63C2", service.LastErrorMessage);
        }

        [Fact]
        public void ConnectCardReadsThePan()
        {
            Insert();
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Start());
            string pan;
            DateTime authorizationDate;
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, service.ConnectCard(out pan, out authorizationDate, out status));
            Assert.Equal(PAN, pan);
            Assert.Equal(new DateTime(2024, 1, 1), authorizationDate);
            Assert.Contains("CARD ACCEPTED", CardTestHelper.Display);
        }

        [Fact]
        public void ACardWhosePanFailsTheLuhnCheckIsRefused()
        {
            // The card stores the PAN behind four zero digits, and only its last digit is changed,
            // so the check digit no longer matches.
            Insert(change: card => card.Replace("00006100010000012349", "00006100010000012348"));
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD, Connect(out status));
            Assert.Contains("INCORRECT CARD", CardTestHelper.Display);
        }

        [Fact]
        public void TheRightPinAuthenticates()
        {
            Insert();
            ConnectAndAuthenticate();
            Assert.DoesNotContain("INVALID PIN", CardTestHelper.Display);
        }

        [Fact]
        public void AWrongPinIsRefusedAndTheCardCountsTheTriesLeft()
        {
            Insert();
            STATUS_CHANGE_CODE status;
            // One wrong PIN, then an empty queue cancels the next prompt. The Left attribute of
            // code 0 counts the card's remaining tries, three after a reset, so it reads 2.
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Connect(out status));
            CardTestHelper.Pins.Enqueue("9999");
            Assert.Equal(WSPI_RETURN_CODE.WSPI_ENTER_PIN_CANCELLED, service.AuthenticateUser(out status));
            Assert.Contains("INVALID PIN", CardTestHelper.Display);
            Assert.Equal("2", (string)CardElement(CardFile, "Code", "Number", "0").Attribute("Left"));
        }

        [Fact]
        public void ThePinLocksAfterTheLastTryAndTheCardRecordsIt()
        {
            Insert();
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Connect(out status));
            // Three wrong PINs use every try. Besides the counter reaching 0, the service writes
            // 0x12 as the first byte of record 1 of EF 1208.
            foreach (string pin in new[] { "1111", "2222", "3333" })
                CardTestHelper.Pins.Enqueue(pin);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_PIN_LOCKED, service.AuthenticateUser(out status));
            Assert.Equal(STATUS_CHANGE_CODE.PIN_PRESENTATION_FAILURE, status);
            Assert.Equal("0", (string)CardElement(CardFile, "Code", "Number", "0").Attribute("Left"));
            Assert.Equal(0x12, CardData(CardFile, "1208", 1)[0]);
        }

        [Fact]
        public void ACardWhosePinIsAlreadyLockedIsRefused()
        {
            // This sample starts locked, so even the right PIN is refused.
            Insert("pin-locked.xml");
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Connect(out status));
            CardTestHelper.Pins.Enqueue("1234");
            Assert.Equal(WSPI_RETURN_CODE.WSPI_PINALREADY_BLOCKED, service.AuthenticateUser(out status));
            Assert.Equal(STATUS_CHANGE_CODE.PIN_ALREADY_BLOCKED, status);
        }

        [Fact]
        public void ReadBalanceGivesTheCurrentPeriodsBenefits()
        {
            Insert();
            ConnectAndAuthenticate();
            Balance balance = ReadBalance(true);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, balance.Result);
            // Each item reads as category, subcategory, then units: "02101:4" is 02/101 with 4
            // units, in card order.
            Assert.Equal(new[] { "02101:4", "19000:8", "05100:36" }, balance.Items.Select(i => i.CategoryCode + i.SubCategoryCode + ":" + i.Units));
            Assert.Equal(new DateTime(2024, 1, 1), balance.First);
            Assert.Equal(new DateTime(2099, 12, 31), balance.End);
            Assert.Equal(new DateTime(2100, 1, 1), balance.Next.FirstDateToSpendDate);
            Assert.Equal(3, balance.Next.Items.Count);
            Assert.NotEmpty(balance.Reference);
        }

        [Fact]
        public void DebitLowersTheBalanceOnTheCard()
        {
            Insert();
            // Taking 1.5 of 02/101's 4 units. Bytes 13 to 18 of record 1 become 02, 0101 and
            // 000250, units in hundredths, so 000400 became 2.50. Offset 12 of record 5 is the
            // flag byte that the recovery test sets to FF, back at 0 once the debit has finished.
            Assert.Equal(12, Debit(new WICItemStructure("02", "101", 1.5m)).Length);
            Assert.Equal("020101000250", Hex(CardData(CardFile, "1207", 1).Skip(13).Take(6)));
            Assert.Equal(0x00, CardData(CardFile, "1207", 5)[12]);

            // A second read in the same session, without starting a new transaction, must show the
            // lowered balance.
            Balance balance = ReadBalance(false);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, balance.Result);
            Assert.Equal(2.5m, balance.Items[0].Units);
        }

        [Fact]
        public void TheSignatureIsTheCrcOfTheItemsTheNextCounterAndTheCardsSignature()
        {
            Insert();
            // Items are merged per code and ordered. 02/101 at 1 and 05/100 at 2 plus 0.5 give
            // "02101" "00100" "05100" "00250": code, then units in hundredths as five digits.
            byte[] signature = Debit(new WICItemStructure("05", "100", 2m), new WICItemStructure("02", "101", 1m), new WICItemStructure("05", "100", 0.5m));
            byte[] crc = BitConverter.GetBytes(System.IO.Hashing.Crc32.HashToUInt32(Encoding.ASCII.GetBytes("02101001000510000250")));
            // BitConverter gives the CRC in machine order, little-endian on usual hardware;
            // reversing puts the most significant byte first.
            Array.Reverse(crc);
            // The first eight bytes are the CRC followed by the transaction counter, which EF 1209
            // on the card also holds.
            Assert.Equal(Hex(crc) + "00000001", Hex(signature.Take(8)));
            Assert.Equal("00000001", Hex(CardData(CardFile, "1209", 0)));
            byte[] signKey = SimulatedSam.Hex(CardElement(CardFile, "Key", "Ref", "12").Value);
            // The last four bytes are the tail of the eight that TripleDes gives for card key 12
            // over those first eight.
            Assert.Equal(Hex(SimulatedSam.TripleDes(signKey, signature.Take(8).ToArray(), true).Skip(4)), Hex(signature.Skip(8)));
        }

        [Fact]
        public void TheSignaturesCrcIsTheSameWhereTheDecimalSeparatorIsAComma()
        {
            Insert();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under a comma culture, 1.5 must still appear as "00150" in the CRC text. The culture
            // is restored in finally so the thread's later tests keep their own.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                byte[] crc = BitConverter.GetBytes(System.IO.Hashing.Crc32.HashToUInt32(Encoding.ASCII.GetBytes("0210100150")));
                Array.Reverse(crc);
                Assert.Equal(Hex(crc), Hex(Debit(new WICItemStructure("02", "101", 1.5m)).Take(4)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnInterruptedDebitIsRecoveredFromTheStagingRecord()
        {
            // Record 5 holds record 1 with 1.00 unit of 02/101 taken, and the recovery flag set.
            Insert(change: card =>
            {
                XDocument document = XDocument.Parse(card);
                // records[4] is record 5. It becomes a copy of record 1 with the flag byte FF and
                // 02/101 at 3.00 units instead of 4.00.
                List<XElement> records = document.Root.Elements("File").First(f => (string)f.Attribute("Id") == "1207").Elements("Record").ToList();
                records[4].Value = records[0].Value.Replace("000004D2 00  02 0101 000400", "000004D2 FF  02 0101 000300");
                return document.ToString();
            });
            // Reading the balance applies the staged copy to record 1 and zeroes all 73 bytes of
            // record 5.
            ConnectAndAuthenticate();
            Balance balance = ReadBalance(true);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, balance.Result);
            Assert.Equal(3m, balance.Items[0].Units);
            Assert.Equal("020101000300", Hex(CardData(CardFile, "1207", 1).Skip(13).Take(6)));
            Assert.Equal(new byte[73], CardData(CardFile, "1207", 5));
        }

        [Fact]
        public void DatesAreDayOffsetsFromTheReferenceDate()
        {
            Insert();
            WicReader reader = OpenReader();
            FoodPackages packages = new FoodPackages(reader);
            // Dates on the card are day counts from the reference date. The third package starts
            // on the reference date itself, and a date one day before it is written as FFFF in the
            // first two bytes of record 3.
            packages.Read();
            Assert.Equal(new DateTime(2020, 1, 1), reader.ReferenceDate);
            Assert.Equal(new DateTime(2099, 12, 31), packages.First().EndRedeemDate);
            Assert.Equal(reader.ReferenceDate, packages.ElementAt(2).FirstRedeemDate);
            packages.ElementAt(2).FirstRedeemDate = new DateTime(2019, 12, 31);
            packages.ElementAt(2).Update();
            Assert.Equal("FFFF", Hex(CardData(CardFile, "1207", 3).Take(2)));

            // A card that refuses to read the reference date fails; no fixed date stands in for it.
            Insert(change: card => card.Replace("<File Id=\"1202\" Read=\"3\"", "<File Id=\"1202\" Read=\"11\""));
            // Insert rewrote slot 0, so a new reader is opened to see the card whose EF 1202
            // cannot be read.
            reader = OpenReader();
            Assert.ThrowsAny<WICReaderException>(() => reader.ReferenceDate);
        }

        [Fact]
        public void ALockedPinIsResetWithTheUnblockCode()
        {
            Insert("pin-locked.xml");
            WicReader reader = OpenReader();
            // The locked card refuses even its PIN with LOCKED. Resetting with the unblock path
            // sets a new PIN, which then verifies, and the counter is back to 3.
            Assert.Equal(VerifySecretCodeResult.LOCKED, Assert.Throws<WICVerifySecretCodeException>(() => reader.VerifyUserPin(Encoding.ASCII.GetBytes("1234"))).VerifyResult);
            reader.ResetUserSecretCode(Encoding.ASCII.GetBytes("4321"));
            reader.VerifyUserPin(Encoding.ASCII.GetBytes("4321"));
            Assert.Equal("3", (string)CardElement(CardFile, "Code", "Number", "0").Attribute("Left"));
        }

        [Fact]
        public void AHotListedCardIsBlockedOnTheCard()
        {
            Insert();
            // The list file is named after the PAN's first six digits and has an effective date
            // already past. Connecting blocks the card, and the continue callback then moves the
            // card file, so the written card is read from RemovedFile.
            File.WriteAllText(Path.Combine(dir, "hcl", "610001.xml"),
                "<HotCardList><Card PAN=\"" + PAN + "\" EffectiveDate=\"20230101\" MRC=\"3000\"/></HotCardList>");
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_GROCER_BLOCKED, Connect(out status));
            Assert.Equal(STATUS_CHANGE_CODE.CARD_HOTCARDED_BY_GROCER, status);
            byte[] access = CardData(RemovedFile, "1208", 1);
            // Bytes 3 and 4 of access record 1 hold 0255, and bytes 5 and 6 hold today's day count
            // from the reference date, high byte first.
            Assert.Equal("0255", Hex(access.Skip(3).Take(2)));
            Assert.Equal((Today - new DateTime(2020, 1, 1)).Days, access[5] << 8 | access[6]);
        }

        [Fact]
        public void ARemovedCardIsReportedAsRemoved()
        {
            Insert();
            STATUS_CHANGE_CODE status;
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, Connect(out status));
            // TryReadPAN succeeds while the file is in slot 0 and reports removal once it has been
            // moved.
            Assert.Equal(WSPI_RETURN_CODE.WSPI_OK, service.TryReadPAN());
            File.Move(CardFile, RemovedFile);
            Assert.Equal(WSPI_RETURN_CODE.WSPI_CARD_REMOVED, service.TryReadPAN());
            Assert.Equal("CARD REMOVED, TRANSACTION VOID", CardTestHelper.Display.Last());
            // CardIsPresent may turn false only after a delay, so it is polled for up to five
            // seconds.
            for (int i = 0; i < 50 && service.CardIsPresent; i++)
                Thread.Sleep(100);
            Assert.False(service.CardIsPresent);
        }
    }
}
