using SimpleFileDB;

namespace UI.Model
{
    /// <summary>
    /// A WIC authority (card issuer), known by the first six digits of its cards' PANs.
    /// </summary>
    public class WICAuthority : SimpleFileDBEntity<WICAuthority>
    {
        [PersistentFieldString("BIN", 1, 6)]
        public string BIN { get; set; }

        [PersistentFieldString("MerchantID", 2, 20)]
        public string MerchantID { get; set; }

        [PersistentFieldString("LastAPLFile", 3, 50)]
        public string LastAPLFile { get; set; }

        [PersistentFieldString("LastHCLFile", 4, 50)]
        public string LastHCLFile { get; set; }

        public override bool IsEmpty
        {
            get { return string.IsNullOrEmpty(BIN); }
        }

        public override int CompareTo(WICAuthority other)
        {
            return string.CompareOrdinal(BIN, other.BIN);
        }
    }
}
