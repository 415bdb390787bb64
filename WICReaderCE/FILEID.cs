/*
 * Gives each card file a 16-bit identifier, with the master file at 0x3f00 and WIC files in the
 * 0x12xx range; the aliases at the end reuse those values, so each equals its primary entry.
 */
namespace WICReaderCE
{
    public enum FILEID : ushort
    {
        /// <summary>
        /// Zero is the default for an unset FILEID.
        /// </summary>
        NONE = 0,
        MF = 0x3f00,
        DFSYSTEM = 0x0100,
        EFCARD = 0x0101,
        EFISSUER = 0x0102,
        EFCARDSC = 0x3f02,
        DFWIC = 0x1200,
        EFWICFP = 0x1207,
        EFWICFPACCESS = 0x1208,
        EFHHDEMOG = 0x1203,
        EFWICADMIN = 0x1202,
        EFCLIENTDEMOG = 0x1204,
        EFCLIENTCERT = 0x1205,
        EFCLIENTIMMUN = 0x1206,
        EFWICKEYS = 0x120A,     
        EFWICTRANSCTR = 0x1209,
        // The names the reader and the service use for these files.
        MFDF_WIC = MF, CommonData = MF, EF_PAN = EFCARD, EF_CSN = EFCARD, EF_PREISSUING_DATA = EFISSUER,
        /// <summary>
        /// Because values repeat, calling ToString on such a value may yield either name.
        /// </summary>
        EF_CARD_SC = EFCARDSC, EF_WICADMIN = EFWICADMIN, FPDF = EFWICFP, EF_CTC = EFWICTRANSCTR,
    }
}
