namespace UI.Features.Redemption.FoodBasket
{
    /// <summary>
    /// An item of the sale as added to the basket, with the units voided from it since; the
    /// transaction file claims it as a line.
    /// </summary>
    public class TransactionItem
    {
        public string StoreItemDescription { get; set; }

        /// <summary>
        /// The approved product list's description.
        /// </summary>
        public string ItemDescription { get; set; }

        public decimal ItemNumber { get; set; }

        public decimal UPCPLU { get; set; }

        public int UPCLength { get; set; }

        public string CategoryCode { get; set; }

        public string CategoryDescription { get; set; }

        /// <summary>
        /// The benefit's subcategory: the item's own, or the broadband one it was paid from.
        /// </summary>
        public string SubcategoryCode { get; set; }

        public string SubcategoryDescription { get; set; }

        public decimal ItemPrice { get; set; }

        /// <summary>
        /// Benefit units one unit of the item takes (dollars for cash-value items).
        /// </summary>
        public decimal BenefitAmount { get; set; }

        public int Multiplier { get; set; }

        public int VoidMultiplier { get; set; }

        /// <summary>
        /// The part of a unit's price paid with other tender.
        /// </summary>
        public decimal SplittedAmount { get; set; }

        public int PurchaseQuantity { get { return Multiplier - VoidMultiplier; } }

        public decimal PurchaseUnits { get { return BenefitAmount * PurchaseQuantity; } }
    }

    public enum AddItemResultCode { Added, SplitTenderNeeded, BalanceExeeded, NoBalanceAvailable }

    public class AddItemResult
    {
        public AddItemResultCode Code { get; set; }

        /// <summary>
        /// What the cashier is asked to accept when a split tender is needed.
        /// </summary>
        public string Details { get; set; }
    }
}
