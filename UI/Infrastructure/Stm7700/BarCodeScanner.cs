namespace UI.Infrastructure.Stm7700
{
    /// <summary>
    /// The scanner behind BarcodeContainer.
    /// </summary>
    public class BarCodeScanner
    {
    }

    /// <summary>
    /// The serial port the scanner answers on.
    /// </summary>
    public class ScannerPort
    {
    }
}
