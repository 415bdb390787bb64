using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVIMEX
{
	/// <summary>
	/// The modal box a port shows while the device works ("Printing...", "swipe a card now").
	/// The port changes its message and closes it from its own thread through Invoke. A box that
	/// does not close itself stays, with its last message, until a key or a tap closes it.
	/// </summary>
	public class InfoForm : Form
	{
		public Label lblMessage;
		private string m_InfoMessage;
		private bool m_AutoClose;

		public InfoForm(BasePort owner, string message, bool autoClose)
		{
			lblMessage = new Label();
			lblMessage.Dock = DockStyle.Fill;
			lblMessage.TextAlign = ContentAlignment.MiddleCenter;
			lblMessage.Click += delegate { Close(); };
			Controls.Add(lblMessage);

			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(200, 80);
			KeyPreview = true;
			KeyDown += delegate { Close(); };

			InfoFormImage(0, message, autoClose);
		}

		public string InfoMessage
		{
			get { return m_InfoMessage; }
			set { m_InfoMessage = value; }
		}

		/// <summary>
		/// Shows the box again for a new task; the image (0 printing, 1 card swipe) is told by
		/// the message alone, as no images ship with the terminal's code.
		/// </summary>
		public void InfoFormImage(int imageIndex, string message, bool autoClose)
		{
			m_InfoMessage = message;
			m_AutoClose = autoClose;
			UpdateLabel(this, EventArgs.Empty);
		}

		public void UpdateLabel(object sender, EventArgs e)
		{
			lblMessage.Text = m_InfoMessage;
		}

		public void CloseMe(object sender, EventArgs e)
		{
			if (m_AutoClose)
				Close();
		}

		public void UpdateLabelAndCloseMe(object sender, EventArgs e)
		{
			UpdateLabel(sender, e);
			CloseMe(sender, e);
		}
	}
}
