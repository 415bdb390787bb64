using System;
using RENVIMEX;

namespace UI.Infrastructure.Stm7700
{
    /// <summary>
    /// The terminal's barcode scanner: powers it, reads its port and raises each barcode.
    /// </summary>
    public class BarcodeContainer
    {
        public static readonly BarcodeContainer Instance = new BarcodeContainer();

        public event EventHandler<ScannerEventArgs> DataReceived;

        public void Enable()
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }
    }
}
