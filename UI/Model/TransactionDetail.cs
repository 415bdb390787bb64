/*
 * A persisted transaction line: one purchased item with its quantities, price, code, descriptions
 * and category, stored through SimpleFileDB. Records sort by ItemNumber, and a record is empty
 * only when both the item number and the UPC/PLU are zero and the description is blank.
 */
using System;
using SimpleFileDB;

namespace UI.Model
{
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

    [PersistentFieldInt32("UPCLength", 11)]
    public int UPCLength { get; set; }

    public override bool IsEmpty
    {
      get { return ItemNumber == 0 && UPCPLU == 0 && String.IsNullOrEmpty(ItemDescription); }
    }

    public override int CompareTo(TransactionDetail other)
    {
      return this.ItemNumber.CompareTo(other.ItemNumber);
    }
    
    public override string ToString()
    {
      // Fields are joined with double bars, and UPCLength is left out. The format "0" rounds to a
      // whole number, so ItemNumber 12.6 prints as 13, while the other amounts keep two decimals,
      // so Price 3.5 prints as 3.50; null strings print as empty.
      return String.Format("{0}||{1}||{2}||{3}||{4}||{5}||{6}||{7}||{8}||{9}",
        ItemNumber.ToString("0"),
        PurchasedUnits.ToString("0.00"),
        PurchaseQuantity.ToString("0.00"),
        Price.ToString("0.00"),
        UPCPLU.ToString("0"),
        ItemDescription,
        CategoryCode,
        CategoryDescription,
        SubcategoryCode,
        SubcategoryDescription);
    }
  }
}
