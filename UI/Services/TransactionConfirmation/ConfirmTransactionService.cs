using System.Windows.Forms;

namespace UI.Services.TransactionConfirmation
{
    /// <summary>
    /// Asks whether the participant accepts the sale; Yes is the default button.
    /// </summary>
    public class ConfirmTransactionService
    {
        public bool GetParticipantConfirmation()
        {
            DialogResult result = MessageBox.Show("Does the participant accept the transaction?", "Confirm Transaction", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            return result == DialogResult.Yes;
        }
    }
}
