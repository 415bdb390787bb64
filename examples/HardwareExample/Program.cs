/*
 * Exercises the device libraries one after another: the printer with its magnetic stripe reader,
 * scanner power, the cellular modem, the external PIN pad, battery and memory status, a list grid,
 * and MD5. Each step prints its outcome to the console. The two event-driven steps wait at most
 * five seconds for their event before going on.
 */
using System;
using System.Text;
using System.Threading;
using OpenNETCFbyWELBEZO.Security.Cryptography;
using OpenNETCFbyWELBEZO.Windows.Forms;
using RENVIMEX;
using VPOS;

namespace HardwareExample
{
    /// <summary>
    /// Prints a receipt and reads a swiped card through the printer port, switches a peripheral,
    /// asks the modem for its signal, talks to the PIN pad, reads battery and memory, fills a grid
    /// and hashes a text. The serial devices are the ones WIC_COM5, WIC_COM1 and WIC_COM8 name.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            MsrPrinterPort printer = new MsrPrinterPort();
            // Card reading is off while the receipt is printed; it is switched on only after the
            // swipe handler below is attached.
            printer.CardReady(false, false);
            printer.PrintInit();
            printer.Print("WIC BENEFITS", 1, true, "N");
            printer.Print("MILK 1 GAL          2.49", "N");
            printer.Print("EGGS 1 DOZ          1.99", "N");
            string version = printer.f_GetPrtVersion();
            PrinterEventArgs printed = printer.PrintCommit(false);
            Console.WriteLine("Printer {0}: {1}, paper feed {2}", version, printed.ErrorDescription, printer.PrintPaperFeed() ? "done" : "failed");

            ManualResetEvent swiped = new ManualResetEvent(false);
            printer.MsrDataReceived += (sender, e) =>
            {
                // The printed track 2 drops its first four and last two characters, so a
                // 20-character track shows characters 5 to 18; a track shorter than six characters
                // makes Substring throw.
                Console.WriteLine("Card swiped, track 2: {0}", e.Track2 == null ? "none" : e.Track2.Substring(4, e.Track2.Length - 6));
                swiped.Set();
            };
            printer.CardReady(true, false);
            // WaitOne gives false after 5000 ms without a swipe; the printer port is powered off
            // either way.
            if (!swiped.WaitOne(5000))
                Console.WriteLine("No card swiped");
            printer.PowerOff();

            Core.ScannerPowerOn();
            // The status is read once while the scanner is on and again after it is powered off,
            // and both go on one line.
            Console.Write("Scanner power on: {0}", Core.ScannerPowerStatus());
            Core.ScannerPowerOff();
            Console.WriteLine(", off: {0}", Core.ScannerPowerStatus());

            CdmaPort modem = new CdmaPort();
            modem.PowerOn();
            modem.Open();
            Console.WriteLine("Modem {0}: antenna level {1} dBm, signal {2}", modem.PhoneNumber, modem.AntennaLevel, modem.GetGSM_RSSI);
            modem.PowerOff();

            ExtPinPadPort pinPad = new ExtPinPadPort();
            ManualResetEvent answered = new ManualResetEvent(false);
            pinPad.DataReceived += (sender, e) =>
            {
                Console.WriteLine("PIN pad answered: {0}", BitConverter.ToString(e.bsData));
                answered.Set();
            };
            pinPad.CardEnable(true, false);
            // The reply does not come from Write but through DataReceived, which sets the event
            // this step waits on.
            pinPad.Write(new byte[] { 0x01, 0x20, 0x04 });
            if (!answered.WaitOne(5000))
                Console.WriteLine("PIN pad did not answer");
            pinPad.CardEnable(false, false);

            bool charging = false;
            int percent = 0;
            uint total = 0, available = 0, load = 0;
            DeviceCtrl.GetPowerStatus(ref charging, ref percent);
            // The memory figures are divided by 1024 for the KB shown, and the integer division
            // rounds down.
            new DeviceCtrl().fs_vGetMemoryStatus(ref total, ref available, ref load);
            Console.WriteLine("Battery {0}%{1}, memory {2} of {3} KB free ({4}% in use)",
                percent, charging ? " charging" : "", available / 1024, total / 1024, load);

            using (ListGrid grid = new ListGrid())
            {
                grid.ColumnItems.Add(new ColumnItem(120));
                grid.ColumnItems.Add(new ColumnItem(60));
                // Each row is added with its first text and gets its second cell here; the loop
                // below reads them back as cells 0 and 1.
                grid.RowItems.Add("MILK").CellItems.Add("2.49");
                grid.RowItems.Add("EGGS").CellItems.Add("1.99");
                foreach (RowItem row in grid.RowItems)
                    Console.WriteLine("Grid row: {0} | {1}", row.CellItems[0].Text, row.CellItems[1].Text);
            }

            // MD5 of the ASCII bytes of "WIC", printed as 32 uppercase hex digits.
            byte[] digest = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes("WIC"));
            Console.WriteLine("MD5(\"WIC\") = {0}", BitConverter.ToString(digest).Replace("-", ""));
        }
    }
}
