namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// Base of the hash algorithms.
	/// </summary>
	public abstract class HashAlgorithm
	{
		/// <summary>
		/// The value of the last computed hash.
		/// </summary>
		public abstract byte[] Hash { get; }

		/// <summary>
		/// The size of the hash in bits.
		/// </summary>
		public abstract int HashSize { get; }

		/// <summary>
		/// Computes the hash of the whole buffer.
		/// </summary>
		public abstract byte[] ComputeHash(byte[] buffer);
	}
}
