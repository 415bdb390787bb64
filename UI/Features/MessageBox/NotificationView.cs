/*
 * Shows a borderless message box centred on the main window that closes itself. The static Show
 * methods pick a background colour, and Notify builds the form, centres it over the FormContainer
 * when one is registered, shows it without taking focus and starts its timer. The timer's first
 * tick closes the form, and the timer is disposed with it.
 */
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Services;

namespace UI.Features.MessageBox
{
    /// <summary>
    /// A short message over the main window that closes itself after the notification time of the
    /// preferences. The screen below keeps the keys.
    /// </summary>
    public class NotificationView : Form
    {
        private readonly Timer timer = new Timer();

        private NotificationView(string title, string message, Color color)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            Size = new Size(220, 110);
            BackColor = Color.Black;
            // The black back colour shows through the 2-pixel padding and draws a frame around the
            // coloured labels.
            Padding = new Padding(2);
            Label messageLabel = new Label { Text = message, Dock = DockStyle.Fill, BackColor = color, TextAlign = ContentAlignment.MiddleCenter };
            Label titleLabel = new Label { Text = title, Dock = DockStyle.Top, Height = 24, BackColor = color, TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            // Order matters here: the title, added last, is docked first and takes the top 24
            // pixels, and the message fills what remains.
            Controls.Add(messageLabel);
            Controls.Add(titleLabel);
            // The interval is in milliseconds and comes from the user preferences; a value below 1
            // makes the Interval setter throw.
            timer.Interval = RootWorkItem.Services.Get<UserSettingsService>().PreferencesSettings.NotificationTime;
            timer.Tick += delegate { Close(); };
        }

        public static void ShowInfo(string title, string message)
        {
            Notify(title, message, Color.White);
        }

        public static void ShowWarn(string title, string message)
        {
            Notify(title, message, Color.LightYellow);
        }

        public static void ShowError(string title, string message)
        {
            Notify(title, message, Color.MistyRose);
        }

        private static void Notify(string title, string message, Color color)
        {
            NotificationView view = new NotificationView(title, message, color);
            Form owner = RootWorkItem.Items.Get<FormContainer>(ViewNames.FormContainer);
            if (owner != null)
            {
                view.Owner = owner;
                // For example, an owner at 0,0 sized 240 by 320 puts the 220 by 110 view at
                // 10,105.
                view.Location = new Point(owner.Left + (owner.Width - view.Width) / 2, owner.Top + (owner.Height - view.Height) / 2);
            }
            view.Show();
            view.timer.Start();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
