namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
    /// <summary>
    /// Summary description for CryptographicUnexpectedOperationException.
    /// </summary>
	public class CryptographicUnexpectedOperationException : CryptographicException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicUnexpectedOperationException"/>.
        /// </summary>
        public CryptographicUnexpectedOperationException()
            : base("Error occured during a cryptographic operation.")
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicUnexpectedOperationException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        public CryptographicUnexpectedOperationException(string message)
            : base(message)
        {
        }


        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicUnexpectedOperationException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public CryptographicUnexpectedOperationException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicUnexpectedOperationException"/>.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="insert">The insert.</param>
        public CryptographicUnexpectedOperationException(string format, string insert)
            : base(string.Format(format, insert))
        {
        }
    }
}
