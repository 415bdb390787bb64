namespace OpenNETCFbyWELBEZO.Security.Cryptography
{
	/// <summary>
	/// Base of the asymmetric algorithms.
	/// </summary>
	public abstract class AsymmetricAlgorithm
	{
	}
}
