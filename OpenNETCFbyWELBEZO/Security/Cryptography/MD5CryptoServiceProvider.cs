/*
 * Computes MD5 digests through the native hash routine, rejecting any result that is not 16 bytes
 * long. It keeps the last digest for the Hash property, which stays null until the first
 * ComputeHash call.
 */
namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
    /// <summary>
    /// Summary description for MD5CryptoServiceProvider.
    /// </summary>
	public class MD5CryptoServiceProvider : MD5
	{
		private byte[] hash;

		public MD5CryptoServiceProvider()
		{
		}

		#region Overrides

		public override byte[] Hash
		{
			get{return hash;}
		}

		public override int HashSize
		{
			get{return 128;}
		}
		
        public override byte[] ComputeHash(byte[] buffer)
        {
            byte[] result = OpenNETCFbyWELBEZO.Security.Cryptography.NativeMethods.Hash.ComputeHash(NativeMethods.CalgHash.MD5, buffer);
            if (result.Length != 16) throw (new System.Exception("Md5 hash value is not 128 bits"));
            hash = result;
            return result;
        }
		
		#endregion
	}
}
