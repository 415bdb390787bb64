namespace WICReaderCE
{
    /// <summary>
    /// Outcome of checking a secret code on the card; OK is zero, so a default value reads as
    /// success.
    /// </summary>
    public enum VerifySecretCodeResult
    {
        OK = 0,

        /// <summary>
        /// 3 invalid attempts so authentication key has been invalidated
        /// </summary>
        LOCKED = 1,

        /// <summary>
        /// wrong secret code
        /// </summary>
        INVALID = 2,

        /// <summary>
        /// Unknown
        /// </summary>
        UNKNOWN = 3,
    }

}
