using SimpleFileDB;

namespace UI.Model
{
    /// <summary>
    /// The texts of a benefit category and subcategory, keyed by the two codes joined ("02005").
    /// </summary>
    public class BENRecord : SimpleFileDBEntity<BENRecord>
    {
        [PersistentFieldString("CatSubcatCode", 1, 5)]
        public string CatSubcatCode { get; set; }

        [PersistentFieldString("CategoryDescription", 2, 50)]
        public string CategoryDescription { get; set; }

        [PersistentFieldString("SubcategoryDescription", 3, 50)]
        public string SubcategoryDescription { get; set; }

        [PersistentFieldString("BenefitUnit", 4, 10)]
        public string BenefitUnit { get; set; }

        public override bool IsEmpty
        {
            get { return string.IsNullOrEmpty(CatSubcatCode); }
        }

        /// <summary>
        /// The order the index writes the file in.
        /// </summary>
        public override int CompareTo(BENRecord other)
        {
            return CatSubcatCode.CompareTo(other.CatSubcatCode);
        }
    }
}
