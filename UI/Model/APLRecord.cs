using System;
using SimpleFileDB;

namespace UI.Model
{
    /// <summary>
    /// An approved product of a WIC authority's list, keyed by UPC/PLU with its check digit; the
    /// file is sorted by that key, and one key may have several records (dates, broadband).
    /// </summary>
    public class APLRecord : SimpleFileDBEntity<APLRecord>
    {
        [PersistentFieldDecimal("UPCPLU", 1)]
        public decimal UPCPLU { get; set; }

        [PersistentFieldInt32("UPCLength", 2)]
        public int UPCLength { get; set; }

        [PersistentFieldString("ItemDescription", 3, 50)]
        public string ItemDescription { get; set; }

        [PersistentFieldString("CategoryCode", 4, 2)]
        public string CategoryCode { get; set; }

        [PersistentFieldString("CategoryDescription", 5, 50)]
        public string CategoryDescription { get; set; }

        [PersistentFieldString("SubcategoryCode", 6, 3)]
        public string SubcategoryCode { get; set; }

        [PersistentFieldString("SubcategoryDescription", 7, 50)]
        public string SubcategoryDescription { get; set; }

        [PersistentFieldString("BroadbandSubcatDescription", 8, 50)]
        public string BroadbandSubcatDescription { get; set; }

        [PersistentFieldString("BenefitUnit", 9, 10)]
        public string BenefitUnit { get; set; }

        [PersistentFieldDecimal("BenefitQuantity", 10)]
        public decimal BenefitQuantity { get; set; }

        [PersistentFieldBoolean("HasBroadbandItem", 11)]
        public bool HasBroadbandItem { get; set; }

        [PersistentFieldDateTime("StartDate", 12)]
        public DateTime? StartDate { get; set; }

        [PersistentFieldDateTime("EndDate", 13)]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// A cash-value voucher item (category 19), paid in dollars.
        /// </summary>
        public bool IsCVV
        {
            get { return CategoryCode == "19"; }
        }

        public override bool IsEmpty
        {
            get { return UPCPLU == 0; }
        }

        public override int CompareTo(APLRecord other)
        {
            return UPCPLU.CompareTo(other.UPCPLU);
        }
    }
}
