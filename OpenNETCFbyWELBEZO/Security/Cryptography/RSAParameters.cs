namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// The parameters of an RSA key; the private ones are null in a public key.
	/// </summary>
	public struct RSAParameters
	{
		public byte[] Exponent;
		public byte[] Modulus;
		public byte[] P;
		public byte[] Q;
		public byte[] DP;
		public byte[] DQ;
		public byte[] InverseQ;
		public byte[] D;
	}
}
