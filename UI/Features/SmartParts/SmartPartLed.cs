using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.IoC.UI;

namespace UI.Features.SmartParts
{
    /// <summary>
    /// A message display of the sale screens.
    /// </summary>
    public class SmartPartLed : SmartPart
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, BackColor = Color.Black, ForeColor = Color.Lime, TextAlign = ContentAlignment.MiddleCenter };

        public SmartPartLed()
        {
            Controls.Add(label);
        }

        public string Message
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public void Clear()
        {
            Message = "";
        }
    }

    /// <summary>
    /// What the card reader tells the participant.
    /// </summary>
    public class SmartPartParticipantLed : SmartPartLed
    {
    }

    /// <summary>
    /// What the program tells the cashier.
    /// </summary>
    public class SmartPartCashierLed : SmartPartLed
    {
    }
}
