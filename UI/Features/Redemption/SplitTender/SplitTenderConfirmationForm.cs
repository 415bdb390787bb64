using System.Drawing;
using System.Windows.Forms;
using UI.Infrastructure.GUI;

namespace UI.Features.Redemption.SplitTender
{
    /// <summary>
    /// Asks the cashier to take the part of a cash-value item that the benefits do not cover in
    /// other tender; Enter answers yes, Escape no.
    /// </summary>
    public class SplitTenderConfirmationForm : Form
    {
        private SplitTenderConfirmationForm(string title, string message)
        {
            Label titleLabel = new Label { Text = title, Dock = DockStyle.Top, Height = 25, TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            Label messageLabel = new Label { Name = "messageLabel", Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Label optionsLabel = new Label { Text = string.Format("{0} {1}", NavigationKey.EscCancel.Label, NavigationKey.EntOK.Label), Dock = DockStyle.Bottom, Height = 20 };
            Controls.Add(messageLabel);
            Controls.Add(titleLabel);
            Controls.Add(optionsLabel);
            BackColor = Color.White;
            ClientSize = new Size(238, 180);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;
            Text = title;
            TopMost = true;
            KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                    DialogResult = DialogResult.OK;
                if (e.KeyCode == Keys.Escape)
                    DialogResult = DialogResult.Cancel;
            };
        }

        private static bool Ask(string title, string message)
        {
            using (SplitTenderConfirmationForm form = new SplitTenderConfirmationForm(title, message))
                return form.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Whether the cashier takes the excess of an item in other tender, as details tell.
        /// </summary>
        public static bool SplitTender(string details)
        {
            return Ask("Split Tender", details);
        }

        /// <summary>
        /// Whether the participant pays the amount of the whole sale that goes to other tender.
        /// </summary>
        public static bool Confirm(string amount)
        {
            return Ask("Split Tender", string.Format("Collect {0} with other tender.", amount));
        }

        public static bool Reconfirmation()
        {
            return Ask("Split Tender", "Was the other tender collected?");
        }
    }
}
