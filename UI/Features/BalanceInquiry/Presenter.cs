/*
 * Balance-inquiry presenter. After the base class connects the card, authenticates and reads the
 * balance, it lists each benefit item on the cashier LED. Later it prints the balance receipt from
 * the same transaction data.
 */
using System;
using System.Linq;
using RentaRa.WSPI;
using UI.Features.POS;
using UI.Helpers;
using UI.Features.MessageBox;
using UI.Model;

namespace UI.Features.BalanceInquiry
{
    public class Presenter : AbstractPOSPresenter
    {
        /// <summary>
        /// The balance read is shown to the cashier, units and benefit, until the receipt prints.
        /// </summary>
        public override bool StartInteraction()
        {
            if (!base.StartInteraction())
                return false;
            ShowInfoMessage("WIC Benefit Balance", string.Join(Environment.NewLine, _currentTransaction.Items.Select(i =>
            {
                BENRecord ben = _repository.SearchBENRecord(new BENRecord { CatSubcatCode = i.CategoryCode + i.SubCategoryCode }, _currentTransaction.WICAuthority);
                // Each line is the units with two decimals, then the unit and description from the
                // matching BEN record; 2 units give "2.00 " followed by that text, and an item
                // with no record shows "unknown item".
                return i.Units.ToString("0.00") + " " + (ben == null ? "unknown item" : ben.BenefitUnit.Trim() + " " + ben.SubcategoryDescription.Trim());
            }).ToArray()));
            return true;
        }

        public void PrintReceipt()
        {
            // Does nothing unless StartInteraction succeeded, and FirstDateToSpend.Value relies on
            // that successful balance read.
            if (!_userInteractionAlive)
                return;

            ShowInfoMessage("Printing receipt", "Please wait...");

            try
            {
                new ReceiptPrinter().PrintWICBenefitBalance(_securityService.Cashier, _currentTransaction.WICAuthority, _currentTransaction.PAN,
                        _currentTransaction.FirstDateToSpend.Value,
                       _currentTransaction.ExpirationDate, _currentTransaction.Items);
            }
            catch (Exception ex)
            {
                MessageForm.ShowSystemError(ex.Message, ex);
            }
        }
    }
}
