using System;
using System.Collections.Generic;

namespace RentaRa.WSPI
{
    /// <summary>
    /// The benefit period that follows the current one on the card.
    /// </summary>
    public class NextMonthBenefits
    {
        public NextMonthBenefits()
        {
            this.Items = new List<WICItemStructure>();
        }

        public DateTime FirstDateToSpendDate { get; set; }
        public DateTime EndDateToSpendDate { get; set; }
        public List<WICItemStructure> Items { get; private set; }
    }
}
