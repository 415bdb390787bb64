namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// The platform's hash functions, here those of the .NET Framework.
	/// </summary>
	internal class NativeMethods
	{
		/// <summary>
		/// Hash algorithm identifiers (ALG_ID).
		/// </summary>
		internal enum CalgHash
		{
			MD5 = 0x8003
		}

		internal class Hash
		{
			public static byte[] ComputeHash(CalgHash algorithm, byte[] buffer)
			{
				using (System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm.ToString()))
				{
					return hash.ComputeHash(buffer);
				}
			}
		}
	}
}
