using System;
using System.Collections.Generic;
using RentaRa.WSPI;

namespace UI.Features.Redemption.FoodBasket
{
    /// <summary>
    /// The participant's benefits and the items redeemed against them in one sale.
    /// </summary>
    public class FoodBasket
    {
        public FoodBasket(List<WICItemStructure> beginningBalance, decimal surcharge, bool allowCashValue)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<TransactionItem> TransactionItems { get { throw new NotImplementedException(); } }

        public IEnumerable<UtilizationItem> Utilization { get { throw new NotImplementedException(); } }

        public IEnumerable<WICItemStructure> RemainingItems { get { throw new NotImplementedException(); } }

        public IEnumerable<ClaimFileLine> ClaimFileLines { get { throw new NotImplementedException(); } }

        public decimal SplittedAmount { get { throw new NotImplementedException(); } }

        public decimal TransactionAmount { get { throw new NotImplementedException(); } }

        public decimal SurchargeAmount { get { throw new NotImplementedException(); } }

        public AddItemResult TryAdd(decimal upcplu, int upcLength, string aplItemDescription, string storeItemDescription, string categoryCode, string categoryDescription, string subcategoryCode, string subcategoryDescription, string broadbandSubcatDescription, decimal benefitAmount, int quantity, decimal itemNumber, decimal price, bool hasBroadbandItem, bool allowSplit)
        {
            throw new NotImplementedException();
        }

        public void VoidItem(int index, int quantity)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The units of one benefit category and subcategory taken from the card.
    /// </summary>
    public class UtilizationItem : WICItemStructure
    {
        public UtilizationItem(string categoryCode, string subCategoryCode, decimal units)
            : base(categoryCode, subCategoryCode, units)
        {
        }

        public List<UtilizationLine> GetLines()
        {
            throw new NotImplementedException();
        }
    }

    public class UtilizationLine
    {
        public string Descripcion { get; set; }

        public decimal Amount { get; set; }
    }

    /// <summary>
    /// A line of the sale as the transaction file keeps it.
    /// </summary>
    public class ClaimFileLine
    {
        public string CategoryCode { get; set; }

        public string CategoryDescription { get; set; }

        public string ItemDescription { get; set; }

        public string SubcategoryCode { get; set; }

        public string SubcategoryDescription { get; set; }

        public decimal ItemNumber { get; set; }

        public decimal UPCPLU { get; set; }

        public decimal ItemPrice { get; set; }

        public decimal PurchaseUnits { get; set; }

        public int UPCLength { get; set; }

        public decimal PurchaseQuantity { get; set; }
    }
}
