namespace WICReaderCE
{
    /// <summary>
    /// The card refused a secret code (VERIFY).
    /// </summary>
    public class WICVerifySecretCodeException : WICCardResponseException
    {
        public WICVerifySecretCodeException(string message, uint status, VerifySecretCodeResult verifyResult) : base(message, status)
        {
            this.VerifyResult = verifyResult;
        }

        public VerifySecretCodeResult VerifyResult { get; private set; }
    }
}
