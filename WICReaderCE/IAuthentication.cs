namespace WICReaderCE
{
    /// <summary>
    /// Mother Keys for SAM profile WIC//AIS
    /// 
    /// 
    /// </summary>
    public enum MotherKey
    {
        /// <summary>
        /// Values are the key numbers used to pick a mother key; each sector has a Key A and a Key
        /// B.
        /// </summary>
        MKCARDSC1 = 0x01,   /* KUC - Sector 00 Key A     */
        MKCARDSC2 = 0x02,   /* KUC - Sector 00 Key B     */
        MKWICSC0 = 0x03,    /* KUC - Sector 01 Key A     */
        MKWICSC1 = 0x04,    /* KUC - Sector 01 Key B     */
        MKWICSC2 = 0x05,    /* KUC - Sector 02 Key A     */
        MKWICSC3 = 0x06,    /* KUC - Sector 02 Key B     */
        MKWICSC4 = 0x07,    /* KUC - Sector 03 Key A     */
        MKWICSC5 = 0x08,    /* KUC - Sector 03 Key B     */
        MKWICSC6 = 0x09,    /* KUC - Sector 04 Key A     */
        MKWICSC7 = 0x0A,    /* KUC - Sector 04 Key B     */
        MKAUTH = 0x0B,      /* KUM - Authentication key  */
        MKSIGN = 0x0C,      /* KUD - Authentication key  */
    }

    public interface IAuthentication
    {
        void Initialize();
        void Terminate();

        /// <summary>
        /// Returns a key derived from the given mother key for this card's PAN, with data as extra
        /// input; the mother key itself stays in the security module.
        /// </summary>
        byte[] GetDiversifiedKeyValue(byte[] PAN, MotherKey motherKey, byte[] data);

    }
}
