// Stand-in for the SAM library's secure-messaging key provider (SAMCE): the keys that protect
// what the SAM sends to the terminal.
namespace SAMCE
{
    public interface ISecureMessageKeysProvider
    {
        /// <summary>
        /// 16-byte 3DES key under which the SAM encrypts the diversified keys it returns.
        /// </summary>
        byte[] TransportKey { get; }
    }

    /// <summary>
    /// The provider wspi.xml names for the simulated SAM: it holds the same TEST transport key as
    /// the sample SAM file (stubs/cards/sam.xml).
    /// </summary>
    public class TransportKeysProvider : ISecureMessageKeysProvider
    {
        public byte[] TransportKey
        {
            get { return SimulatedSam.Hex("0123456789ABCDEFFEDCBA9876543210"); }
        }
    }
}
