/*
 * Holds one transaction line for display, deriving a quantity-and-price text and a signed amount
 * from the stored unit price and multiplicity.
 */
using System;
using System.Windows.Forms;

namespace CustomControls
{
    public class TransactionLineViewModel
    {
        public int Index { get; set; }

        public bool Voided { get; set; }

        public string Description { get; set; }

        public decimal UnitPrice { get; set; }

        public int Multiplicity { get; set; }

        public string Details
        {
            get
            {
                return string.Format("{0} Ea. {1}", Multiplicity, UnitPrice.ToString("0.00")); 
            }
        }

        public decimal LineAmount
        {
            get
            {
                // A voided line counts negatively, e.g. price 2.50 with multiplicity 3 gives 7.50,
                // or -7.50 when voided.
                return UnitPrice * Multiplicity * (Voided ? -1 : 1); 
            }
        }

        public decimal SplittedAmount { get; set; }
    }
}
