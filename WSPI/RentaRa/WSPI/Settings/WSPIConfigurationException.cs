/*
 * Exception that carries only a message and, optionally, an inner cause; it adds no fields or
 * behaviour of its own.
 */
using System;

namespace RentaRa.WSPI.Settings
{
	class WSPIConfigurationException : Exception
	{	
		
		public WSPIConfigurationException(string message) : base(message)	{
		}
		
		public WSPIConfigurationException(string message, Exception innerException) : base(message, innerException)	{
		}
	}
}
