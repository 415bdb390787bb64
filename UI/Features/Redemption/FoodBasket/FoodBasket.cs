using System;
using System.Collections.Generic;
using System.Linq;
using RentaRa.WSPI;

namespace UI.Features.Redemption.FoodBasket
{
    /// <summary>
    /// The participant's benefits and the items redeemed against them in one sale. Each item takes
    /// its benefit amount times its quantity from the balance of its category and subcategory, or
    /// from the category's broadband balance (subcategory "000") when the list allows it. Cash-value
    /// items (category "19") are paid in dollars; the part the dollars do not cover may go to other
    /// tender (a split).
    /// </summary>
    public class FoodBasket
    {
        private const string CashValueCategory = "19";
        private const string Broadband = "000";

        private readonly List<WICItemStructure> beginningBalance;
        private readonly decimal surcharge;
        private readonly List<TransactionItem> items = new List<TransactionItem>();

        public FoodBasket(List<WICItemStructure> beginningBalance, decimal surcharge, bool allowCashValue)
        {
            this.beginningBalance = beginningBalance;
            this.surcharge = surcharge;
        }

        /// <summary>
        /// One per item added, in order, voided units included: the n-th is the sale screen's
        /// line n.
        /// </summary>
        public IEnumerable<TransactionItem> TransactionItems { get { return items; } }

        /// <summary>
        /// The items with units left after voids, as the transaction file claims them.
        /// </summary>
        public IEnumerable<TransactionItem> ClaimFileLines { get { return items.Where(i => i.PurchaseQuantity > 0); } }

        /// <summary>
        /// What the card is debited: the units per category and subcategory.
        /// </summary>
        public IEnumerable<UtilizationItem> Utilization
        {
            get
            {
                return ClaimFileLines.GroupBy(i => i.CategoryCode + i.SubcategoryCode)
                    .Select(g => new UtilizationItem(g.First().CategoryCode, g.First().SubcategoryCode, g.ToList()));
            }
        }

        public IEnumerable<WICItemStructure> RemainingItems
        {
            get { return beginningBalance.Select(b => new WICItemStructure(b.CategoryCode, b.SubCategoryCode, Available(b.CategoryCode, b.SubCategoryCode))); }
        }

        /// <summary>
        /// Paid with other tender.
        /// </summary>
        public decimal SplittedAmount { get { return ClaimFileLines.Sum(i => i.SplittedAmount * i.PurchaseQuantity); } }

        /// <summary>
        /// Paid with benefits, in dollars.
        /// </summary>
        public decimal TransactionAmount { get { return ClaimFileLines.Sum(i => (i.ItemPrice - i.SplittedAmount) * i.PurchaseQuantity); } }

        public decimal SurchargeAmount { get { return Math.Round(TransactionAmount * surcharge, 2); } }

        /// <summary>
        /// A cash-value item the dollars do not cover is refused with SplitTenderNeeded unless
        /// allowSplit is set; then each unit's part beyond the dollars, rounded up to the cent,
        /// goes to other tender.
        /// </summary>
        public AddItemResult TryAdd(decimal upcplu, int upcLength, string aplItemDescription, string storeItemDescription, string categoryCode, string categoryDescription, string subcategoryCode, string subcategoryDescription, string broadbandSubcatDescription, decimal benefitAmount, int quantity, decimal itemNumber, decimal price, bool hasBroadbandItem, bool allowSplit)
        {
            decimal needed = benefitAmount * quantity;
            if (hasBroadbandItem && Available(categoryCode, subcategoryCode) < needed && Available(categoryCode, Broadband) > Available(categoryCode, subcategoryCode))
            {
                subcategoryCode = Broadband;
                subcategoryDescription = broadbandSubcatDescription;
            }
            decimal available = Available(categoryCode, subcategoryCode);
            decimal split = 0;
            if (available <= 0)
                return new AddItemResult { Code = AddItemResultCode.NoBalanceAvailable };
            if (available < needed)
            {
                if (categoryCode != CashValueCategory)
                    return new AddItemResult { Code = AddItemResultCode.BalanceExeeded };
                split = Math.Ceiling((needed - available) * 100 / quantity) / 100;
                if (!allowSplit)
                    return new AddItemResult
                    {
                        Code = AddItemResultCode.SplitTenderNeeded,
                        Details = string.Format("Benefits pay {0:$0.00} of {1:$0.00}. Pay {2:$0.00} with other tender?", needed - split * quantity, needed, split * quantity)
                    };
            }
            items.Add(new TransactionItem
            {
                UPCPLU = upcplu, UPCLength = upcLength, ItemDescription = aplItemDescription, StoreItemDescription = storeItemDescription,
                CategoryCode = categoryCode, CategoryDescription = categoryDescription, SubcategoryCode = subcategoryCode, SubcategoryDescription = subcategoryDescription,
                BenefitAmount = benefitAmount - split, ItemNumber = itemNumber, ItemPrice = price, Multiplier = quantity, SplittedAmount = split
            });
            return new AddItemResult { Code = AddItemResultCode.Added };
        }

        /// <summary>
        /// Gives the benefits of that many units of the item back.
        /// </summary>
        public void VoidItem(int index, int quantity)
        {
            items[index].VoidMultiplier += quantity;
        }

        public void Clear()
        {
            items.Clear();
        }

        private decimal Available(string categoryCode, string subcategoryCode)
        {
            return beginningBalance.Where(b => b.CategoryCode == categoryCode && b.SubCategoryCode == subcategoryCode).Sum(b => b.Units)
                - ClaimFileLines.Where(i => i.CategoryCode == categoryCode && i.SubcategoryCode == subcategoryCode).Sum(i => i.PurchaseUnits);
        }
    }

    /// <summary>
    /// The units of one benefit category and subcategory taken from the card, and the items that
    /// took them.
    /// </summary>
    public class UtilizationItem : WICItemStructure
    {
        private readonly List<TransactionItem> items;

        public UtilizationItem(string categoryCode, string subCategoryCode, List<TransactionItem> items)
            : base(categoryCode, subCategoryCode, items.Sum(i => i.PurchaseUnits))
        {
            this.items = items;
        }

        public List<UtilizationLine> GetLines()
        {
            return items.Select(i => new UtilizationLine { Descripcion = i.ItemDescription, Amount = i.PurchaseUnits }).ToList();
        }
    }

    public class UtilizationLine
    {
        public string Descripcion { get; set; }

        public decimal Amount { get; set; }
    }
}
