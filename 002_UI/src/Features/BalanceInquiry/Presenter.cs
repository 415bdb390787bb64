using System;
using RentaRa.WSPI;
using UI.Features.POS;
using UI.Helpers;
using UI.Features.MessageBox;

namespace UI.Features.BalanceInquiry
{
    /// <summary>
    /// Balance inquiry screen built on the shared card interaction.
    /// </summary>
    public class Presenter : AbstractPOSPresenter
    {
        public void PrintReceipt()
        {
            // The flag is set only after a successful balance read, so the transaction and
            // FirstDateToSpend are populated. Printing errors are shown to the cashier, not
            // rethrown.
            if (!_userInteractionAlive)
                return;

            ShowInfoMessage("Printing receipt", "Please wait...");

            try
            {
                ReceiptPrinter _receiptPrinter = new ReceiptPrinter();

                _receiptPrinter.PrintWICBenefitBalance(_securityService.Cashier, _currentTransaction.WICAuthority, _currentTransaction.PAN,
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
