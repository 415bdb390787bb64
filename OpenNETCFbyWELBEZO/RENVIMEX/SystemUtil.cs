using System;

namespace RENVIMEX
{
	public static class SystemUtil
	{
		/// <summary>
		/// The operating system and its version, as the platform names them.
		/// </summary>
		public static string GetDeviceOSVersion()
		{
			return Environment.OSVersion.ToString();
		}

		/// <summary>
		/// The first length bytes as two upper-case hex digits each, without separators.
		/// </summary>
		public static string ByteArrayToHexString(byte[] data, int length)
		{
			return BitConverter.ToString(data, 0, length).Replace("-", string.Empty);
		}
	}
}
