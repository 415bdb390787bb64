namespace UI.Features.Redemption.FoodBasket
{
    /// <summary>
    /// An item of the sale as added to the basket, with the units voided from it since.
    /// </summary>
    public class TransactionItem
    {
        public string StoreItemDescription { get; set; }

        public decimal ItemPrice { get; set; }

        public int Multiplier { get; set; }

        public int VoidMultiplier { get; set; }

        /// <summary>
        /// The part of a unit's price paid with other tender.
        /// </summary>
        public decimal SplittedAmount { get; set; }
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
