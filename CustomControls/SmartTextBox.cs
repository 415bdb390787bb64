using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace CustomControls
{
    /// <summary>
    /// Text box that raises the soft input panel while it has focus, when AutoInputPanel is on.
    /// </summary>
    public class SmartTextBox : TextBox
    {
        public InputPanel InputPanel { get; set; }

        public bool AutoInputPanel { get; set; }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (AutoInputPanel && InputPanel != null)
                InputPanel.Enabled = true;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (AutoInputPanel && InputPanel != null)
                InputPanel.Enabled = false;
        }
    }
}
