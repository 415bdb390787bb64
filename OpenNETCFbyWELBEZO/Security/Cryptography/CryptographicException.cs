namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// Summary description for CryptographicException.
	/// </summary>
	public class CryptographicException : System.SystemException
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CryptographicException"/>.
		/// </summary>
        public CryptographicException()
            : base("Error occured during a cryptographic operation.")
		{
		}

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicException"/>.
        /// </summary>
        /// <param name="hr">hr</param>
        public CryptographicException(int hr)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        public CryptographicException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public CryptographicException(string message, System.Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CryptographicException"/>.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="insert">The insert.</param>
        public CryptographicException(string format, string insert) :
			base(string.Format(format, insert))
		{
		}
	}
}
