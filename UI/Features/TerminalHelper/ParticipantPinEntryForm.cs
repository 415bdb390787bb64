/*
 * Shows a modal PIN form and records how it ended. Enter puts the typed text in PIN. Escape sets
 * Cancelled. A timer that starts when the form is first shown sets Timeout after waitTime
 * milliseconds. Escape and the timeout both close the form with Cancel, so callers tell them apart
 * through the two flags, and PIN stays null unless Enter was pressed.
 */
using System.Drawing;
using System.Windows.Forms;
using UI.Helpers;
using UI.Infrastructure.GUI;

namespace UI.Features.TerminalHelper
{
    /// <summary>
    /// The participant's PIN pad, with the store's name: the PIN shows masked, Enter gives it,
    /// Escape cancels, and the form gives up after the wait time (milliseconds).
    /// </summary>
    public class ParticipantPinEntryForm : Form
    {
        /// <summary>
        /// The PIN is limited to 8 characters and is shown as asterisks.
        /// </summary>
        private readonly TextBox pinTextBox = new TextBox { PasswordChar = '*', MaxLength = 8, Font = new Font("Tahoma", 14F, FontStyle.Regular), Location = new Point(70, 150), Size = new Size(100, 29), TextAlign = HorizontalAlignment.Center };
        private readonly Timer timer = new Timer();

        public ParticipantPinEntryForm(string message, ushort waitTime, SummaryStoreInformation storeInformation)
        {
            Label storeLabel = new Label { Text = string.Format("{0}\n{1}\n{2} {3}", storeInformation.StoreName, storeInformation.AddressLine1, storeInformation.City, storeInformation.State), Location = new Point(3, 10), Size = new Size(232, 60), TextAlign = ContentAlignment.TopCenter };
            Label messageLabel = new Label { Name = "messageLabel", Text = message, Location = new Point(3, 110), Size = new Size(232, 30), TextAlign = ContentAlignment.MiddleCenter };
            messageLabel.Font = new Font(messageLabel.Font, FontStyle.Bold);
            Label optionsLabel = new Label { Text = string.Format("{0} {1}", NavigationKey.EscCancel.Label, NavigationKey.EntOK.Label), Dock = DockStyle.Bottom, Height = 20 };
            Controls.Add(pinTextBox);
            Controls.Add(storeLabel);
            Controls.Add(messageLabel);
            Controls.Add(optionsLabel);
            BackColor = Color.White;
            ClientSize = new Size(238, 287);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Text = "PIN";
            TopMost = true;
            // The box has the focus from the start, so the digits go into it without a further
            // key.
            ActiveControl = pinTextBox;
            // Because KeyPreview is on, the form sees Enter and Escape before the text box does.
            KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // PIN is read from the box only on Enter.
                    PIN = pinTextBox.Text;
                    DialogResult = DialogResult.OK;
                }
                if (e.KeyCode == Keys.Escape)
                {
                    Cancelled = true;
                    DialogResult = DialogResult.Cancel;
                }
            };
            // Since waitTime is a ushort in milliseconds, the longest possible wait is 65535 ms,
            // about 65.5 seconds.
            timer.Interval = waitTime;
            timer.Tick += delegate
            {
                Timeout = true;
                DialogResult = DialogResult.Cancel;
            };
            // The countdown starts when the form appears, not when it is built, so the participant
            // gets the full wait.
            Shown += delegate { timer.Start(); };
        }

        public string PIN { get; private set; }

        public bool Cancelled { get; private set; }

        public bool Timeout { get; private set; }

        /// <summary>
        /// The timer is not among the form's components, so it is disposed here with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
