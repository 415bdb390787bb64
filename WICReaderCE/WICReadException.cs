namespace WICReaderCE
{
    /// <summary>
    /// A read command (READ BINARY, READ RECORD, GET DATA) failed.
    /// </summary>
    public class WICReadException : WICCardResponseException
    {
        public WICReadException(string message, uint status) : base(message, status)
        {
        }
    }
}
