using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Infrastructure.GUI;
using UI.Services.TerminalTime;

namespace UI.Features.Settings
{
    /// <summary>
    /// The settings menu: 1 opens the preferences, 2 the smart-card slot, F2 sets the date and time.
    /// </summary>
    public class MenuView : NavigableViewBase
    {
        public MenuView()
        {
            Label titleLabel = new Label { Text = "Settings", Location = new Point(0, 45), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            Label menuLabel = new Label { Text = "1  Preferences\n2  Smart Card", Location = new Point(20, 80), Size = new Size(200, 60) };
            Controls.Add(titleLabel);
            Controls.Add(menuLabel);
            SetNavigationKeys(NavigationKey.EscBack, NavigationKey.F2SetDate);
        }

        public void OnESC_Back()
        {
            CloseView();
        }

        public void OnF2_SetDate()
        {
            RootWorkItem.Services.Get<TerminalDateTimeService>().ChangeDate();
            // The keys come back to this screen once the date form has closed.
            Focus();
        }

        protected override bool OnKeyPressed(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.D1)
                Stack.Push<PreferencesView>();
            else if (e.KeyCode == Keys.D2)
                Stack.Push<SmartCardSettingsView>();
            else
                return false;
            return true;
        }
    }
}
