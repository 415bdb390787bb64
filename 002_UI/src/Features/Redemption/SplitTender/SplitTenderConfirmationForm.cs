using System;
using System.Windows.Forms;

namespace UI.Features.Redemption.SplitTender
{
    /// <summary>
    /// Asks the cashier to take the part of a cash-value item that the benefits do not cover in
    /// other tender.
    /// </summary>
    public class SplitTenderConfirmationForm : Form
    {
        public static bool SplitTender(string details)
        {
            throw new NotImplementedException();
        }

        public static bool Confirm(string amount)
        {
            throw new NotImplementedException();
        }

        public static bool Reconfirmation()
        {
            throw new NotImplementedException();
        }
    }
}
