/*
 * Asks the operator yes/no questions about receipt printing in modal message boxes and returns
 * true only when Yes is chosen.
 */
using System.Windows.Forms;

namespace UI.Services.ReceiptConfirmation
{
    public class ReceiptConfirmationService
    {
        public bool ReceiptSuccessfullyPrinted()
        {
            // Yes is the default button, so accepting the default counts as a successful print.
            DialogResult result = MessageBox.Show("Receipt successfully printed?", "Print Receipt", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            return result == DialogResult.Yes;
        }

        public bool PrintAgain(string message)
        {
            // Uses the same dialog as above, but with text supplied by the caller.
            DialogResult result = MessageBox.Show(message, "Print Receipt", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            return result == DialogResult.Yes;
        }

       
    }
}
