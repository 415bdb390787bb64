using UI.Infrastructure.GUI;

namespace UI.Services.TerminalTime
{
    partial class SetDateTimeForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetDateTimeForm));
			this.viewHeader1 = new CustomControls.ViewHeader();
			this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.optionsLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// viewHeader1
			// 
			this.viewHeader1.BackColor = System.Drawing.SystemColors.Desktop;
			resources.ApplyResources(this.viewHeader1, "viewHeader1");
			this.viewHeader1.ForeColor = System.Drawing.SystemColors.Desktop;
			this.viewHeader1.Name = "viewHeader1";
			this.viewHeader1.Title = "mWIC: Set Terminal Date/Time";
			// 
			// monthCalendar1
			// 
			resources.ApplyResources(this.monthCalendar1, "monthCalendar1");
			this.monthCalendar1.MaxDate = new System.DateTime(2049, 12, 12, 0, 0, 0, 0);
			this.monthCalendar1.MaxSelectionCount = 1;
			this.monthCalendar1.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
			this.monthCalendar1.Name = "monthCalendar1";
			// 
			// dateTimePicker1
			// 
			resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.ShowUpDown = true;
			// 
			// optionsLabel
			// 
			resources.ApplyResources(this.optionsLabel, "optionsLabel");
			this.optionsLabel.Name = "optionsLabel";
			// 
			// SetDateTimeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.optionsLabel);
			this.Controls.Add(this.dateTimePicker1);
			this.Controls.Add(this.monthCalendar1);
			this.Controls.Add(this.viewHeader1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "SetDateTimeForm";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.SetDateTimeForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetDateTimeForm_KeyDown);
			this.ResumeLayout(false);

        }

        #endregion
        
        private CustomControls.ViewHeader viewHeader1;
        private System.Windows.Forms.MonthCalendar monthCalendar1;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Label optionsLabel;

        
    }
}
