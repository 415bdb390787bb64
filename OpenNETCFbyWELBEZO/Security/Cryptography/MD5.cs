namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// Summary description for MD5.
	/// </summary>
	public abstract class MD5 : HashAlgorithm
	{
		/// <summary>
		/// Abstract; MD5CryptoServiceProvider supplies the ComputeHash implementation.
		/// </summary>
		public MD5()
		{
		}
	}
}
