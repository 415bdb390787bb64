namespace WICReaderCE
{
    /// <summary>
    /// The card answered a command with a status word other than 9000.
    /// </summary>
    public class WICCardResponseException : WICReaderException
    {
        public WICCardResponseException(string message, uint status) : base(message)
        {
            this.APDUStatus = status;
        }

        public uint APDUStatus { get; private set; }
    }
}
