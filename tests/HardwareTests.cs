/*
 * Runs the hardware port classes against pseudo-terminals and checks the Core switches,
 * DeviceCtrl, MD5 and ListGrid directly. PtyPair links two ptys with socat and sets a WIC_
 * environment variable, named after a CE port, to one end's path. The other end goes either to the
 * test, which then reads request frames and writes replies itself, or to a python devices.py
 * process that answers on its own. Port queries that block without a limit of their own go through
 * Within, which fails after ten seconds instead of hanging the run.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using OpenNETCFbyWELBEZO.Security.Cryptography;
using OpenNETCFbyWELBEZO.Windows.Forms;
using RENVIMEX;
using VPOS;
using Xunit;

namespace Tests
{
    public class HardwareTests
    {
        /// <summary>
        /// A pty pair from socat: the port's end is mapped to a CE port name; the device is the test,
        /// or the stand-in device (stubs/devices) that standIn names with its arguments, which run in
        /// the pair's folder.
        /// </summary>
        internal sealed class PtyPair : IDisposable
        {
            /// <summary>
            /// Each pair gets its own temporary folder, "wic-" plus the GUID's 32 hex digits. It
            /// holds both pty links and is the script's working directory; Dispose deletes it with
            /// everything in it.
            /// </summary>
            private readonly string folder = Path.Combine(Path.GetTempPath(), "wic-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// socat holds both ptys; Dispose kills it after the script and before the folder is
            /// removed.
            /// </summary>
            private readonly Process socat;
            /// <summary>
            /// The test's own end, opened only when no device kind is given; it stays null when a
            /// script holds that end.
            /// </summary>
            private readonly FileStream device;
            /// <summary>
            /// The python process for the device kind; null when the test plays the device itself.
            /// </summary>
            private readonly Process standIn;

            /// <summary>
            /// portName only names the environment variable; standIn[0] is the device kind given to
            /// devices.py, and any further items follow the end's path as extra arguments. For
            /// example ("COM5", "printer", "printed", "card") sets WIC_COM5 to &lt;folder&gt;/port
            /// and runs devices.py printer "&lt;folder&gt;/device" printed card.
            /// </summary>
            public PtyPair(string portName, params string[] standIn)
            {
                Directory.CreateDirectory(folder);
                string port = Path.Combine(folder, "port"), end = Path.Combine(folder, "device");
                // raw and echo=0 keep the ptys from altering bytes or echoing them back, so binary
                // frames pass unchanged; each link= names the symlink a pty gets in the folder.
                socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", port, end)) { UseShellExecute = false });
                // Polls every 50 ms, at most 100 times (about 5 s), until both links exist; if
                // they never appear the loop just ends and the failure shows when an end is
                // opened.
                for (int wait = 0; wait < 100 && !(File.Exists(port) && File.Exists(end)); wait++)
                    Thread.Sleep(50);
                // Environment variables are process-wide, so pairs that are open together need
                // different port names, as with COM8, COM1, COM7 and COM5 in the disposal test.
                Environment.SetEnvironmentVariable("WIC_" + portName, port);
                if (standIn.Length == 0)
                {
                    // A buffer size of 1 turns FileStream buffering off, so each Read returns what
                    // the pty holds and each Write goes out at once.
                    device = new FileStream(end, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                    return;
                }
                string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.py");
                // The script path and the end's path are quoted; the extra arguments are joined
                // with spaces unquoted, so none of them may contain a space.
                string arguments = string.Format("\"{0}\" {1} \"{2}\" {3}", program, standIn[0], end, string.Join(" ", standIn.Skip(1)));
                // Standard output is redirected so the constructor can read the first line; the
                // working folder makes relative names such as "printed" and "card" resolve inside
                // Folder.
                this.standIn = Process.Start(new ProcessStartInfo("python3", arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder });
                // Blocks until the script's first output line and fails unless that line is
                // "ready", so the port under test is opened only after the script has written it.
                Assert.Equal("ready", this.standIn.StandardOutput.ReadLine());
            }

            public string Folder
            {
                get { return folder; }
            }

            /// <summary>
            /// Reads exactly count bytes, looping because one Read may return fewer than asked. The
            /// loop runs on a task so that a silent port fails the test after 5 s instead of
            /// blocking it.
            /// </summary>
            public byte[] Receive(int count)
            {
                Task<byte[]> reading = Task.Run(() =>
                {
                    byte[] data = new byte[count];
                    for (int got = 0; got < count; )
                        got += device.Read(data, got, count - got);
                    return data;
                });
                Assert.True(reading.Wait(5000), "the port sent nothing");
                return reading.Result;
            }

            /// <summary>
            /// Writes the whole frame and flushes it. Tests that split one frame over two calls
            /// pause between the calls, so the parts arrive apart in time.
            /// </summary>
            public void Send(params byte[] frame)
            {
                device.Write(frame, 0, frame.Length);
                device.Flush();
            }

            /// <summary>
            /// Stops the script before socat and closes the test's end before deleting the folder;
            /// each WaitForExit holds off the next step until that process has ended.
            /// </summary>
            public void Dispose()
            {
                if (standIn != null)
                {
                    standIn.Kill();
                    standIn.WaitForExit();
                }
                socat.Kill();
                socat.WaitForExit();
                if (device != null)
                    device.Dispose();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The test plays the printer: it reads each frame the port sends and writes the reply
        /// frames and an unprompted track frame itself.
        /// </summary>
        [Fact]
        public void PrinterPortSendsFramesWithTheirLrcAndTakesRepliesAndTracks()
        {
            using (PtyPair line = new PtyPair("COM5"))
            {
                MsrPrinterPort printer = new MsrPrinterPort();
                MsrEventArgs swiped = null;
                ManualResetEvent tracks = new ManualResetEvent(false);
                // The handler records the arguments and signals the event that the test waits on
                // before it reads them.
                printer.MsrDataReceived += (sender, e) => { swiped = e; tracks.Set(); };

                // Opening and powering the port makes it send one 9-byte frame, which is read here
                // after both calls have returned.
                Assert.True(printer.CardReady(false, false));
                Assert.True(printer.IsPowerStatus());
                Assert.Equal(new byte[] { 0x02, 0x32, 0x03, 0x00, 0x1D, 0x54, 0x00, 0x78, 0x03 }, line.Receive(9));

                printer.PrintInit();
                printer.Print("HELLO", "N");
                // PrintCommit waits for the printer's reply, so it runs on a task while the test
                // reads the frame and answers it.
                Task<PrinterEventArgs> commit = Task.Run(() => printer.PrintCommit(false));
                // The lines from PrintInit and Print reach the line only at the commit, together
                // as this one 14-byte frame.
                Assert.Equal(new byte[] { 0x02, 0x32, 0x08, 0x00, 0x1B, 0x40, 0x48, 0x45, 0x4C, 0x4C, 0x4F, 0x0A, 0x29, 0x03 }, line.Receive(14));
                Thread.Sleep(200);
                line.Send(0x02, 0x38, 0x00, 0x00, 0x38, 0x03);
                Assert.Equal(0, commit.Result.ErrorCode);

                printer.PrintBarcode("123", 4, false);
                commit = Task.Run(() => printer.PrintCommit(false));
                Assert.Equal(new byte[] { 0x02, 0x32, 0x07, 0x00, 0x1D, 0x6B, 0x04, 0x31, 0x32, 0x33, 0x00, 0x77, 0x03 }, line.Receive(13));
                Thread.Sleep(200);
                // This reply carries a different code, which the port reports as "Out of Paper" in
                // the commit result.
                line.Send(0x02, 0x39, 0x01, 0x00, 0x01, 0x39, 0x03);
                Assert.Equal("Out of Paper", commit.Result.ErrorDescription);

                // No request is pending, so the port takes this frame as a swipe. ASCIIGetBytes of
                // Track2 gives back all 11 bytes, which shows that Track2 holds the whole frame
                // with its framing bytes.
                byte[] track2 = { 0x02, 0x35, 0x05, 0x00, 0x3B, 0x31, 0x32, 0x3D, 0x3F, 0xB5, 0x03 };
                line.Send(track2);
                Assert.True(tracks.WaitOne(5000), "no swipe reported");
                Assert.Equal(track2, BasePort.ASCIIGetBytes(swiped.Track2));
                Assert.Null(swiped.Track1);

                // A print reply and the start of a track in one read, the rest of the track in the next.
                printer.Print("EGGS", "N");
                commit = Task.Run(() => printer.PrintCommit(false));
                line.Receive(11);
                // The event is still set from the swipe above and must be cleared before the next
                // swipe is awaited.
                tracks.Reset();
                // Six reply bytes and the first four track bytes go out in one write; the other
                // seven (track2 from index 4) follow after a pause. The port must take the reply
                // out and keep the partial frame until the rest arrives.
                line.Send(0x02, 0x38, 0x00, 0x00, 0x38, 0x03, 0x02, 0x35, 0x05, 0x00);
                Thread.Sleep(200);
                line.Send(track2.Skip(4).ToArray());
                Assert.True(commit.Wait(5000), "the print reply was lost");
                Assert.Equal(0, commit.Result.ErrorCode);
                Assert.True(tracks.WaitOne(5000), "no swipe reported");
                Assert.Equal(track2, BasePort.ASCIIGetBytes(swiped.Track2));

                // The alive probe that the printer refuses.
                Task<bool> alive = Task.Run(() => printer.GetAlive(true));
                // GetAlive(true) sends two frames, 9 and then 10 bytes, and the test reads both
                // before answering with a refusal that makes it return false.
                Assert.Equal(new byte[] { 0x02, 0x32, 0x03, 0x00, 0x1D, 0x54, 0x07, 0x7F, 0x03 }, line.Receive(9));
                Assert.Equal(new byte[] { 0x02, 0x32, 0x04, 0x00, 0x1D, 0x4C, 0x00, 0x00, 0x67, 0x03 }, line.Receive(10));
                line.Send(0x02, 0x34, 0x01, 0x00, 0x09, 0x3C, 0x03);
                Assert.False(alive.Result);

                printer.PowerOff();
                Assert.False(printer.IsOpen);
                Assert.False(printer.IsPowerStatus());
            }
        }

        /// <summary>
        /// The printer script plays the device here; the assertions show it writing printed lines
        /// to "printed" and reporting the tracks from "card", both in the pair's folder.
        /// </summary>
        [Fact]
        public void PrinterPrintsLinesFeedsPaperAndReadsASwipedCard()
        {
            using (PtyPair line = new PtyPair("COM5", "printer", "printed", "card"))
            {
                // Two lines of card data, the Track1 text and then the Track2 text, written before
                // the port is opened.
                File.WriteAllText(Path.Combine(line.Folder, "card"), "%B4111111111111111^DOE/JANE^2512101?\n;4111111111111111=2512101?\n");
                MsrPrinterPort printer = new MsrPrinterPort();
                MsrEventArgs swiped = null;
                ManualResetEvent tracks = new ManualResetEvent(false);
                printer.MsrDataReceived += (sender, e) => { swiped = e; tracks.Set(); };

                Assert.True(printer.CardReady(false, false));
                printer.PrintInit();
                printer.Print("WIC BENEFITS", 1, true, "N");
                printer.Print("MILK 1 GAL 2.49", "N");
                Assert.Equal(0, printer.PrintCommit(false).ErrorCode);
                Assert.True(printer.PrintPaperFeed());
                Assert.Equal("X1.0-STANDIN", printer.f_GetPrtVersion());
                // The two printed lines come back in order, followed by an empty last line in the
                // file.
                Assert.Equal(new[] { "WIC BENEFITS", "MILK 1 GAL 2.49", "" }, File.ReadAllLines(Path.Combine(line.Folder, "printed")));

                Assert.True(printer.CardReady(true, false));
                Assert.True(tracks.WaitOne(5000), "no swipe reported");
                // Each track arrives framed, with four characters before the text and two after,
                // as in the 11-byte frame of the first test; Substring(4, Length - 6) strips them.
                Assert.Equal("%B4111111111111111^DOE/JANE^2512101?", swiped.Track1.Substring(4, swiped.Track1.Length - 6));
                Assert.Equal(";4111111111111111=2512101?", swiped.Track2.Substring(4, swiped.Track2.Length - 6));
                printer.PowerOff();
            }
        }

        /// <summary>
        /// CardReady(true, true) blocks while it shows an InfoForm, so it runs on a task while the
        /// test waits for the box and then sends a swipe frame.
        /// </summary>
        [Fact]
        public void SwipeClosesTheCardReadyBox()
        {
            using (PtyPair line = new PtyPair("COM5"))
            {
                MsrPrinterPort printer = new MsrPrinterPort();
                Task<bool> ready = Task.Run(() => printer.CardReady(true, true));
                line.Receive(9);
                // Polls for up to 5 s until some InfoForm among the application's open forms is
                // visible.
                Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.OfType<InfoForm>().Any(form => form.Visible), 5000), "no box shown");
                line.Send(0x02, 0x35, 0x05, 0x00, 0x3B, 0x31, 0x32, 0x3D, 0x3F, 0xB5, 0x03);
                // The task ending shows that the swipe closed the box and let CardReady return.
                Assert.True(ready.Wait(5000), "the swipe left the box open");
                printer.PowerOff();
            }
        }

        /// <summary>
        /// Same printer script as the printing test, with an extra "0" argument after the file
        /// names; with it the paper feed returns false.
        /// </summary>
        [Fact]
        public void PaperFeedFailsWithoutPaper()
        {
            using (new PtyPair("COM5", "printer", "printed", "card", "0"))
            {
                MsrPrinterPort printer = new MsrPrinterPort();
                printer.CardReady(false, false);

                Assert.False(printer.PrintPaperFeed());
                printer.PowerOff();
            }
        }

        /// <summary>
        /// The modem script answers on COM1; each property read is a query put through Within,
        /// while ConnectISP and DisconnectISP are called directly.
        /// </summary>
        [Fact]
        public void CdmaModemReportsNumberSignalAndTimeDialsUpAndPowersOff()
        {
            using (new PtyPair("COM1", "modem"))
            {
                CdmaPort modem = new CdmaPort();
                modem.PowerOn();
                modem.Open();

                Assert.Equal("01012345678", Within(() => modem.PhoneNumber));
                Assert.Equal(-73, Within(() => modem.AntennaLevel));
                Assert.Equal(3, Within(() => modem.AntennaLevelGrade));
                // The modem's clock must read within the minute before the assertion.
                Assert.InRange(Within(() => modem.CdmaTime), DateTime.Now.AddMinutes(-1), DateTime.Now);
                Assert.True(modem.ConnectISP(1));
                Assert.True(modem.IsConnected);
                Assert.True(modem.DisconnectISP(1));
                Assert.False(modem.IsConnected);

                modem.PowerOff();
                Assert.False(modem.IsPowerStatus());
            }
        }

        [Fact]
        public void GsmModemsAnswerAtCommandsAndSendAMessage()
        {
            using (new PtyPair("COM7", "modem"))
            using (new PtyPair("VCA2", "modem"))
            {
                ModemDMPort modem = new ModemDMPort();
                ManualResetEvent stored = new ManualResetEvent(false);
                // The handler signals only when the reported data contains the phone-book write
                // command, which the test awaits after the setter below.
                modem.ModemDmEvent += (sender, e) => { if (e.ReceivedData.Contains("AT+CPBW")) stored.Set(); };
                modem.PowerOn();
                modem.Open();
                Assert.Equal("20,99", Within(() => modem.GetGSM_RSSI));
                Assert.Equal(-73, Within(() => modem.AntennaLevel));
                Assert.Equal("READY", Within(() => modem.GetGSM_CPIN));
                // The setter sends the number, and the read-back below must return it in its
                // stored entry.
                modem.SetGSM_CPBW = "0105550100";
                Assert.True(stored.WaitOne(5000), "the number was not stored");
                Assert.Equal("+CPBR: 1,\"0105550100\",145,\"owner\"", Within(() => modem.GetGSM_CPBR));
                modem.PowerOff();

                ModemVca2Port gsm = new ModemVca2Port();
                // Results are queued in arrival order, so each TryTake gets the next one.
                BlockingCollection<ATCommandResultTypeList> results = new BlockingCollection<ATCommandResultTypeList>();
                gsm.ModemVca2Event += (sender, e) => results.Add(e.ATCommandResult);
                gsm.Open();
                ATCommandResultTypeList result;
                // The message command ends in a carriage return and its text ends in Ctrl-Z
                // (\x1a); each step must yield its own result kind.
                gsm.Write("AT+CMGS=\"0105550100\"\r");
                Assert.True(results.TryTake(out result, 5000) && result == ATCommandResultTypeList.MC55_CMGS);
                gsm.Write("BALANCE LOW\x1a");
                Assert.True(results.TryTake(out result, 5000) && result == ATCommandResultTypeList.UC864_CMGS);
                Assert.True(gsm.GetAlive(true));
                gsm.PowerOff();
            }
        }

        /// <summary>
        /// The test plays the VCA2 modem: it reads the command, then writes back the echo, a stored
        /// message whose text holds "SEND DATA", and the final OK.
        /// </summary>
        [Fact]
        public void GsmMessageReadWithDataInItsTextIsNoCallAnswer()
        {
            using (PtyPair line = new PtyPair("VCA2"))
            {
                ModemVca2Port gsm = new ModemVca2Port();
                BlockingCollection<ATCommandResultTypeList> results = new BlockingCollection<ATCommandResultTypeList>();
                gsm.ModemVca2Event += (sender, e) => results.Add(e.ATCommandResult);
                gsm.Open();
                gsm.Write("AT+CMGR=1\r");
                // "AT+CMGR=1\r" is 10 characters long, so exactly the command is read.
                line.Receive(10);
                line.Send(Encoding.ASCII.GetBytes("AT+CMGR=1\r\r\n+CMGR: \"REC READ\",\"0105550100\"\r\nSEND DATA\r\n\r\nOK\r\n"));
                ATCommandResultTypeList result;
                Assert.True(results.TryTake(out result, 5000));
                // The whole reply must map to a single MC55_CMGR result, with the message text not
                // taken as a result of its own.
                Assert.Equal(ATCommandResultTypeList.MC55_CMGR, result);
                gsm.Close();
            }
        }

        /// <summary>
        /// No pair is set up here. Each of the two ConnectISP methods first runs with (true, true)
        /// on its own thread, which must end within 10 s, and then again with (false, false)
        /// through Within.
        /// </summary>
        [Fact]
        public void DialUpBoxClosesOnceConnectedAndLaterDialsGoWithoutIt()
        {
            CdmaPort cdma = new CdmaPort();
            ModemDMPort gsm = new ModemDMPort();
            foreach (Func<bool, bool, bool> connect in new Func<bool, bool, bool>[] { cdma.ConnectISP, gsm.ConnectISP })
            {
                bool connected = false;
                // connected is written by the dialing thread and read only after Join has
                // returned.
                Thread dialing = new Thread(() => connected = connect(true, true));
                dialing.Start();
                Assert.True(dialing.Join(10000), "the box did not close");
                Assert.True(connected);
                Assert.True(Within(() => connect(false, false)));
            }
        }

        /// <summary>
        /// Older port objects, some disposed and some only collected, must not close the newer
        /// objects of the same classes that were opened afterwards.
        /// </summary>
        [Fact]
        public void DisposingOrCollectingAnOlderPortLeavesTheNewerOpen()
        {
            using (new PtyPair("COM8"))
            using (new PtyPair("COM1"))
            using (new PtyPair("COM7"))
            using (new PtyPair("COM5"))
            {
                ExtPinPadPort pinPad = new ExtPinPadPort();
                CdmaPort cdma = new CdmaPort();
                ModemDMPort gsm = new ModemDMPort();
                MsrPrinterPort printer = new MsrPrinterPort();
                // Leaves three more unreferenced older objects, one each of the PIN pad, CDMA and
                // GSM classes, for the collector.
                LeaveOnePortOfEach();
                BasePort[] newer = { new ExtPinPadPort(), new CdmaPort(), new ModemDMPort(), new MsrPrinterPort() };
                foreach (BasePort port in newer)
                    Assert.True(port.Open());

                pinPad.Dispose();
                cdma.Dispose();
                gsm.Dispose();
                printer.Dispose();
                Assert.Equal(new[] { true, true, true, true }, newer.Select(port => port.IsOpen));
                // Collecting and then waiting for pending finalizers runs the finalizers of the
                // unreachable older objects before the second check.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal(new[] { true, true, true, true }, newer.Select(port => port.IsOpen));
                foreach (BasePort port in newer)
                    port.Close();
            }
        }

        /// <summary>
        /// Port objects that nothing refers to once this returns, for the collector to finalize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LeaveOnePortOfEach()
        {
            // NoInlining keeps these objects in this method's own frame, so once it returns
            // nothing in the test method refers to them and GC.Collect can finalize them.
            new ExtPinPadPort();
            new CdmaPort();
            new ModemDMPort();
        }

        [Fact]
        public void PinPadAnswersAFrameSentWithItsChecksum()
        {
            using (new PtyPair("COM8", "pinpad"))
            {
                ExtPinPadPort pinPad = new ExtPinPadPort();
                BlockingCollection<byte[]> answers = new BlockingCollection<byte[]>();
                // Answers are queued so that TryTake can wait for them with a time-out.
                pinPad.DataReceived += (sender, e) => answers.Add(e.bsData);

                Assert.True(pinPad.CardEnable(true, false));
                Assert.True(pinPad.IsPowerStatus());
                pinPad.Write(new byte[] { 0x01, 0x20, 0x04 });
                byte[] answer;
                Assert.True(answers.TryTake(out answer, 5000), "the PIN pad did not answer");
                // The answer repeats the three bytes sent and adds one more.
                Assert.Equal(new byte[] { 0x01, 0x20, 0x04, 0x25 }, answer);

                pinPad.CardEnable(false, false);
                Assert.False(pinPad.IsPowerStatus());
            }
        }

        /// <summary>
        /// A modem query, which waits without a time-out of its own for the reply.
        /// </summary>
        private static T Within<T>(Func<T> query)
        {
            // A query that throws faults the task, and Wait then throws an AggregateException
            // holding that exception, so the test fails with its cause.
            Task<T> asking = Task.Run(query);
            Assert.True(asking.Wait(10000), "the modem query did not end");
            return asking.Result;
        }

        [Fact]
        public void ByteToCharacterConversionKeepsEveryByteValue()
        {
            // Every byte value from 0 to 255, the upper half included, must map to the char of the
            // same code and back again through both pairs of conversions.
            byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            string text = BasePort.ASCIIGetString(all);

            Assert.Equal(new string(all.Select(b => (char)b).ToArray()), text);
            Assert.Equal(all, BasePort.ASCIIGetBytes(text));
            Assert.Equal(all, BasePort.EncoderGetBytes(BasePort.EncoderGetString(all)));
        }

        [Fact]
        public void PowerSwitchTurnedOnReadsBackOn()
        {
            Assert.True(Core.ScannerPowerOn());
            Assert.True(Core.ScannerPowerStatus());
            Assert.True(Core.ScannerPowerOff());
            Assert.False(Core.ScannerPowerStatus());
        }

        [Fact]
        public void UartSelectAndWlanPowerReadBack()
        {
            Assert.True(Core.SmartCardSelect());
            Assert.Equal(2, Core.STDUARTStatus());

            Assert.True(Core.JanusWLANPowerOn());
            // The WLAN status is read 100 times and each read must report on; the message names
            // the failing read.
            for (int check = 0; check < 100; check++)
                Assert.True(Core.JanusWLANPowerStatus(), "WLAN status check " + check);
        }

        [Fact]
        public void DeviceCtrlReportsBatteryAndMemory()
        {
            // charging and percent start at false and 0, so a call that left them unset fails both
            // checks.
            bool charging = false;
            int percent = 0;
            DeviceCtrl.GetPowerStatus(ref charging, ref percent);
            Assert.True(charging);
            Assert.InRange(percent, 1, 100);

            // Each starting value lies outside its accepted range: load at 101 is above 100, and
            // total and available at 0 fail their checks, so outputs left unset are caught.
            uint total = 0, available = 0, load = 101;
            new DeviceCtrl().fs_vGetMemoryStatus(ref total, ref available, ref load);
            Assert.True(total > 0);
            Assert.InRange(available, 1u, total);
            Assert.InRange(load, 0u, 100u);
        }

        [Fact]
        public void Md5OfKnownInputGivesKnownDigest()
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] digest = md5.ComputeHash(Encoding.ASCII.GetBytes("abc"));

            // BitConverter.ToString gives uppercase hex pairs joined by hyphens; removing the
            // hyphens gives the 32-digit form compared here.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", BitConverter.ToString(digest).Replace("-", ""));
            Assert.Equal(digest, md5.Hash);
        }

        [Fact]
        public void GridKeepsItsRowsAndDrawsEveryCell()
        {
            using (ListGrid grid = new ListGrid())
            using (Bitmap picture = new Bitmap(200, 80))
            {
                // Two 100-pixel columns fill the 200-pixel width, and every cell's text is red, so
                // the drawing can be checked by colour.
                grid.Size = picture.Size;
                grid.ColumnItems.Add(new ColumnItem(100));
                grid.ColumnItems.Add(new ColumnItem(100));
                string[,] cells = { { "MILK", "2.49" }, { "EGGS", "1.99" } };
                for (int row = 0; row < 2; row++)
                {
                    RowItem item = grid.RowItems.Add(new RowItem());
                    for (int column = 0; column < 2; column++)
                        item.CellItems.Add(cells[row, column], grid.Font, Color.Red);
                }

                Assert.Equal(2, grid.RowItems.Count);
                Assert.Equal("1.99", grid.RowItems[1].CellItems[1].Text);

                grid.DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
                // Cell (row, column) is looked for in the rectangle at column * 100, row *
                // ItemHeight; cell 1,1, for example, spans x 100 to 199 and y from ItemHeight to 2
                // * ItemHeight - 1.
                for (int row = 0; row < 2; row++)
                    for (int column = 0; column < 2; column++)
                        Assert.True(HasRedPixel(picture, new Rectangle(column * 100, row * grid.ItemHeight, 100, grid.ItemHeight)), "cell " + row + "," + column + " not drawn");

                // The string overload of RowItems.Add makes a row whose first cell holds the text.
                Assert.Equal("BREAD", grid.RowItems.Add("BREAD").CellItems[0].Text);
            }
        }

        [Fact]
        public void GridKeepsItsDividersAndRowHeight()
        {
            using (ListGrid grid = new ListGrid())
            using (Bitmap picture = new Bitmap(240, 40))
            {
                grid.Size = picture.Size;
                // Dividers are drawn in red; the three widths total 200 of the 240 pixels, and the
                // single row has a cell only in the first column.
                grid.LineColor = Color.Red;
                foreach (int width in new[] { 60, 60, 80 })
                    grid.ColumnItems.Add(new ColumnItem(width));
                grid.RowItems.Add("MILK");

                // The divider after the second column stands at its right edge though the row has no cell there.
                grid.DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
                // x 122 lies just past 120, the sum of the first two widths; the one-pixel strip
                // leaves out 2 pixels at the top and bottom of the row.
                Assert.True(HasRedPixel(picture, new Rectangle(122, 2, 1, grid.ItemHeight - 4)), "divider after column 2 not drawn");

                grid.WrapText = true;
                grid.ImageList = null;
                // ItemHeight must stay the same when ImageList is set to null again after WrapText
                // was switched on.
                int height = grid.ItemHeight;
                grid.ImageList = null;
                Assert.Equal(height, grid.ItemHeight);
            }
        }

        private static bool HasRedPixel(Bitmap picture, Rectangle area)
        {
            // Stops at the first strongly red pixel: red above 150, green and blue below 100, so
            // not only exact Color.Red counts. An empty area returns false.
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color pixel = picture.GetPixel(x, y);
                    if (pixel.R > 150 && pixel.G < 100 && pixel.B < 100)
                        return true;
                }
            return false;
        }
    }
}
