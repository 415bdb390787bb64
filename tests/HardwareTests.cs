using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
        /// A pty pair from socat: the port's end is mapped to a CE port name, the test is the device.
        /// </summary>
        internal sealed class PtyPair : IDisposable
        {
            private readonly string folder = Path.Combine(Path.GetTempPath(), "wic-" + Guid.NewGuid().ToString("N"));
            private readonly Process socat;
            private readonly FileStream device;

            public PtyPair(string portName)
            {
                Directory.CreateDirectory(folder);
                string port = Path.Combine(folder, "port"), end = Path.Combine(folder, "device");
                socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", port, end)) { UseShellExecute = false });
                for (int wait = 0; wait < 100 && !(File.Exists(port) && File.Exists(end)); wait++)
                    Thread.Sleep(50);
                Environment.SetEnvironmentVariable("WIC_" + portName, port);
                device = new FileStream(end, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }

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

            public void Send(params byte[] frame)
            {
                device.Write(frame, 0, frame.Length);
                device.Flush();
            }

            public void Dispose()
            {
                socat.Kill();
                socat.WaitForExit();
                device.Dispose();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PrinterPortSendsFramesWithTheirLrcAndTakesRepliesAndTracks()
        {
            using (PtyPair line = new PtyPair("COM5"))
            {
                MsrPrinterPort printer = new MsrPrinterPort();
                MsrEventArgs swiped = null;
                ManualResetEvent tracks = new ManualResetEvent(false);
                printer.MsrDataReveived += (sender, e) => { swiped = e; tracks.Set(); };

                Assert.True(printer.CardReady(false, false));
                Assert.True(printer.IsPowerStatus());
                Assert.Equal(new byte[] { 0x02, 0x32, 0x03, 0x00, 0x1D, 0x54, 0x00, 0x78, 0x03 }, line.Receive(9));

                printer.PrintInit();
                printer.Print("HELLO", "N");
                Task<PrinterEventArgs> commit = Task.Run(() => printer.PrintCommit(false));
                Assert.Equal(new byte[] { 0x02, 0x32, 0x08, 0x00, 0x1B, 0x40, 0x48, 0x45, 0x4C, 0x4C, 0x4F, 0x0A, 0x29, 0x03 }, line.Receive(14));
                Thread.Sleep(200);
                line.Send(0x02, 0x38, 0x00, 0x00, 0x38, 0x03);
                Assert.Equal(0, commit.Result.ErrorCode);

                printer.PrintBarcode("123", 4, false);
                commit = Task.Run(() => printer.PrintCommit(false));
                Assert.Equal(new byte[] { 0x02, 0x32, 0x07, 0x00, 0x1D, 0x6B, 0x04, 0x31, 0x32, 0x33, 0x00, 0x77, 0x03 }, line.Receive(13));
                Thread.Sleep(200);
                line.Send(0x02, 0x39, 0x01, 0x00, 0x01, 0x39, 0x03);
                Assert.Equal("Out of Paper", commit.Result.ErrorDescription);

                byte[] track2 = { 0x02, 0x35, 0x05, 0x00, 0x3B, 0x31, 0x32, 0x3D, 0x3F, 0xB5, 0x03 };
                line.Send(track2);
                Assert.True(tracks.WaitOne(5000), "no swipe reported");
                Assert.Equal(track2, BasePort.ASCIIGetBytes(swiped.Track2));
                Assert.Null(swiped.Track1);

                printer.PowerOff();
                Assert.False(printer.IsOpen);
                Assert.False(printer.IsPowerStatus());
            }
        }

        [Fact]
        public void ByteToCharacterConversionKeepsEveryByteValue()
        {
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
        public void DeviceCtrlReportsBatteryAndMemory()
        {
            bool charging = false;
            int percent = 0;
            DeviceCtrl.GetPowerStatus(ref charging, ref percent);
            Assert.True(charging);
            Assert.InRange(percent, 1, 100);

            uint total = 0, available = 0, load = 101;
            new DeviceCtrl().fs_vGetMemoryStatus(ref total, ref available, ref load);
            Assert.True(total > 0);
            Assert.InRange(available, 1u, total);
            Assert.InRange(load, 0u, 100u);
        }

        [Fact]
        public void Md5OfKnownInputGivesKnownDigest()
        {
            byte[] digest = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes("abc"));

            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", BitConverter.ToString(digest).Replace("-", ""));
        }

        [Fact]
        public void GridKeepsItsRowsAndDrawsEveryCell()
        {
            using (ListGrid grid = new ListGrid())
            using (Bitmap picture = new Bitmap(200, 80))
            {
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
                for (int row = 0; row < 2; row++)
                    for (int column = 0; column < 2; column++)
                        Assert.True(HasRedPixel(picture, new Rectangle(column * 100, row * grid.ItemHeight, 100, grid.ItemHeight)), "cell " + row + "," + column + " not drawn");
            }
        }

        private static bool HasRedPixel(Bitmap picture, Rectangle area)
        {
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
