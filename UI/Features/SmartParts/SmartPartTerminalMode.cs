/*
 * Reads the repository's current terminal settings each time the smart part is activated, not once
 * when it is built, so a screen shows the settings as they stand when it opens.
 */
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Model;
using UI.Services;

namespace UI.Features.SmartParts
{
    /// <summary>
    /// The banner of the terminal's processing mode, from the terminal settings.
    /// </summary>
    public class SmartPartTerminalMode : SmartPart
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public SmartPartTerminalMode()
        {
            label.Font = new Font(label.Font, FontStyle.Bold);
            Controls.Add(label);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            TerminalSettings settings = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            label.Text = settings == null ? "Not yet synchronized" : string.Format("{0} Mode", settings.GetMode());
            // The banner is green only when settings exist and their mode is Normal; missing
            // settings and every other mode show orange.
            label.BackColor = settings != null && settings.GetMode() == TerminalSettings.ModeEnum.Normal ? Color.PaleGreen : Color.Orange;
        }
    }
}
