using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.IoC.UI;

namespace UI.Features.SmartParts
{
    /// <summary>
    /// The header strip of every navigable screen: the program's name and the terminal's date.
    /// </summary>
    public class SmartPartAppHeader : SmartPart
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, BackColor = Color.Navy, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft };

        public SmartPartAppHeader()
        {
            label.Font = new Font(label.Font.FontFamily, 7F);
            Controls.Add(label);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            label.Text = string.Format("mWIC   {0:MM/dd/yyyy HH:mm}", WindowsCE.DateTime.Now);
        }
    }
}
