/*
 * An exception that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace WICReaderCE
{
    public class WICReaderException : Exception
    {
        public WICReaderException(string message) : base(message)
        {
        }

        public WICReaderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
