/*
 * Keeps sale lines written in the earlier record layout readable so they can still be uploaded;
 * each of the ten fields keeps its position and type, and lines sort by item number.
 */
using System;
using SimpleFileDB;

namespace UI.Model.Previous
{
    /// <summary>
    /// The sale line as stored before UPCLength was added: today's fields 1 to 10.
    /// </summary>
    public class TransactionDetail : SimpleFileDBEntity<TransactionDetail>
    {
        [PersistentFieldDecimal("ItemNumber", 1)]
        public decimal ItemNumber { get; set; }

        [PersistentFieldDecimal("PurchasedUnits", 2)]
        public decimal PurchasedUnits { get; set; }

        [PersistentFieldDecimal("PurchaseQuantity", 3)]
        public decimal PurchaseQuantity { get; set; }

        [PersistentFieldDecimal("Price", 4)]
        public decimal Price { get; set; }

        [PersistentFieldDecimal("UPCPLU", 5)]
        public decimal UPCPLU { get; set; }

        [PersistentFieldString("ItemDescription", 6, 50)]
        public string ItemDescription { get; set; }

        [PersistentFieldString("CategoryCode", 7, 2)]
        public string CategoryCode { get; set; }

        [PersistentFieldString("CategoryDescription", 8, 50)]
        public string CategoryDescription { get; set; }

        [PersistentFieldString("SubcategoryCode", 9, 3)]
        public string SubcategoryCode { get; set; }

        [PersistentFieldString("SubcategoryDescription", 10, 50)]
        public string SubcategoryDescription { get; set; }

        public override bool IsEmpty
        {
            // A line is empty only when item number, UPC/PLU and description are all missing; any
            // one of them makes it a real line.
            get { return ItemNumber == 0 && UPCPLU == 0 && String.IsNullOrEmpty(ItemDescription); }
        }

        public override int CompareTo(TransactionDetail other)
        {
            // Only the item number orders lines, so two lines with the same item number compare
            // equal whatever their price, quantity or UPC/PLU.
            return this.ItemNumber.CompareTo(other.ItemNumber);
        }
    }
}
