namespace OpenNETCFbyWELBEZO.IO.Serial
{
    /// <summary>
    /// Line speeds; the value is the speed in bits per second.
    /// </summary>
    public enum BaudRates
    {
        CBR_9600 = 9600,
        CBR_57600 = 57600,
        CBR_115200 = 115200
    }

    public enum Parity
    {
        none,
        odd,
        even
    }

    public enum StopBits
    {
        one,
        two
    }

    public enum RTSControlFlows
    {
        disable
    }

    public enum DTRControlFlows
    {
        disable
    }

    /// <summary>
    /// Speed and framing of a serial line.
    /// </summary>
    public class BasicPortSettings
    {
        public BaudRates BaudRate = BaudRates.CBR_9600;
        public byte ByteSize = 8;
        public Parity Parity = Parity.none;
        public StopBits StopBits = StopBits.one;
    }

    /// <summary>
    /// Flow control and error handling of a serial line. The terminal's devices run without
    /// hardware flow control, the only kind these settings name.
    /// </summary>
    public class DetailedPortSettings
    {
        public bool TxContinueOnXOff;
        public RTSControlFlows RTSControl;
        public DTRControlFlows DTRControl;
        public bool AbortOnError;
    }
}
