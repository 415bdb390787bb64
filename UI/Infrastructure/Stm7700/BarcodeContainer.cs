using System;
using System.Text;
using System.Threading;
using log4net;
using OpenNETCFbyWELBEZO.IO.Serial;
using RENVIMEX;

namespace UI.Infrastructure.Stm7700
{
    /// <summary>
    /// The terminal's barcode scanner: powers it, reads its serial port and raises each barcode,
    /// as scanned (the digits before the CR or LF that ends it), on the thread that enabled it.
    /// </summary>
    public class BarcodeContainer
    {
        /// <summary>
        /// The scanner sits on the standard UART, the CE port COM3:.
        /// </summary>
        public const string PortName = "COM3:";

        public static readonly BarcodeContainer Instance = new BarcodeContainer();

        private static ILog logger = LogManager.GetLogger(typeof(BarcodeContainer));

        public event EventHandler<ScannerEventArgs> DataReceived;

        private Port port;
        private SynchronizationContext context;
        private readonly StringBuilder barcode = new StringBuilder();

        /// <summary>
        /// A scanner port that cannot open leaves the scanner silent; keyed entry still works.
        /// </summary>
        public void Enable()
        {
            Core.ScannerPowerOn();
            context = SynchronizationContext.Current;
            barcode.Length = 0;
            port = new Port(PortName, new BasicPortSettings());
            port.OnError += description => logger.Error(description);
            port.DataReceived += Port_DataReceived;
            port.Open();
        }

        public void Close()
        {
            Port closing = port;
            port = null;
            if (closing != null)
                closing.Close();
            Core.ScannerPowerOff();
        }

        private void Port_DataReceived()
        {
            Port source = port;
            if (source == null)
                return;
            foreach (byte b in source.Read())
            {
                if (b != '\r' && b != '\n')
                    barcode.Append((char)b);
                else if (barcode.Length > 0)
                {
                    ScannerEventArgs e = new ScannerEventArgs(barcode.ToString());
                    barcode.Length = 0;
                    context.Post(delegate
                    {
                        EventHandler<ScannerEventArgs> handler = DataReceived;
                        if (handler != null && port == source)
                            handler(this, e);
                    }, null);
                }
            }
        }
    }
}
