namespace OpenNETCFbyWELBEZO.Security.Cryptography 
{
    /// <summary>
    /// Summary description for RSA
    /// </summary>
	public abstract class RSA : AsymmetricAlgorithm
	{
        /// <summary>
        /// When overridden  in a derived class, decrypts the input data using the
        /// RSA algorithm.
        /// </summary>
        /// <param name="rgb">The data to decrypt.</param>
        /// <returns>The decrypted data.</returns>
		public abstract byte[] DecryptValue(byte[] rgb);

        /// <summary>
        /// When overridden  in a derived class, encrypts the input data using
        /// the RSA algorithm.
        /// </summary>
        /// <param name="rgb">The data to encrypt.</param>
        /// <returns>The encrypted data.</returns>
		public abstract byte[] EncryptValue(byte[] rgb);

        /// <summary>
        /// When overridden  in a derived class, extracts the RSA parameters from
        /// the current RSA instance.
        /// </summary>
        /// <param name="includePrivateParameters">true to include private parameters; otherwise, false.</param>
        /// <returns>The RSA parameters.</returns>
		public abstract RSAParameters ExportParameters(bool includePrivateParameters);

        /// <summary>
        /// When overridden in a derived class, imports the specified RSAParameters
        /// into the RSA algorithm.
        /// </summary>
        /// <param name="parameters">The RSA parameters.</param>
		public abstract void ImportParameters(RSAParameters parameters);

		/// <summary>
		/// Derived classes supply the raw transforms and parameter import and export.
		/// ExportParameters must include private values only when includePrivateParameters is true;
		/// EncryptValue and DecryptValue work on raw byte arrays.
		/// </summary>
		public RSA()
		{
		}
	}
}
