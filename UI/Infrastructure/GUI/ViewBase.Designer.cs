using System;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using CustomControls;
using UI.Infrastructure.IoC;
using System.Drawing;
using System.Windows.Forms;

namespace UI.Infrastructure.GUI
{
	public partial class ViewBase
	{
		private System.ComponentModel.IContainer components = null;

		#region Properties

		public PictureBoxEx KeyPadD1 { get; set; }

		public PictureBoxEx KeyPadD2 { get; set; }

		public PictureBoxEx KeyPadD3 { get; set; }

		public PictureBoxEx KeyPadD4 { get; set; }

		public PictureBoxEx KeyPadD5 { get; set; }

		public PictureBoxEx KeyPadD6 { get; set; }

		public PictureBoxEx KeyPadD7 { get; set; }

		public PictureBoxEx KeyPadD8 { get; set; }

		public PictureBoxEx KeyPadD9 { get; set; }

		public PictureBoxEx KeyPadD0 { get; set; }

		public PictureBoxEx KeyPadF1 { get; set; }

		public PictureBoxEx KeyPadF2 { get; set; }

		public PictureBoxEx KeyPadF3 { get; set; }

		public PictureBoxEx KeyPadF4 { get; set; }

		public PictureBoxEx KeyPadEsc { get; set; }

		public PictureBoxEx KeyPadEnt { get; set; }

		public FormStack Stack { get; set; }

		#endregion

		#region Events

		public event Action KeyPadD1Pressed;
		public event Action KeyPadD2Pressed;
		public event Action KeyPadD3Pressed;
		public event Action KeyPadD4Pressed;
		public event Action KeyPadD5Pressed;
		public event Action KeyPadD6Pressed;
		public event Action KeyPadD7Pressed;
		public event Action KeyPadD8Pressed;
		public event Action KeyPadD9Pressed;
		public event Action KeyPadD0Pressed;
		public event Action KeyPadF1Pressed;
		public event Action KeyPadF2Pressed;
		public event Action KeyPadF3Pressed;
		public event Action KeyPadF4Pressed;
		public event Action KeyPadEscPressed;
		public event Action KeyPadEntPressed;

		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(228, 228, 228);
			this.Name = "ViewBase";
			this.Size = new System.Drawing.Size(240, 320);
			this.ResumeLayout(false);
		}

		#endregion
		#endregion
	}
}
