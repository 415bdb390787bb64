namespace UI.Features.Settings
{
    partial class PreferencesView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesView));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonTT1 = new System.Windows.Forms.RadioButton();
            this.radioButtonTT2 = new System.Windows.Forms.RadioButton();
            this.radioButtonTT3 = new System.Windows.Forms.RadioButton();
            this.radioButtonTT4 = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonDT5 = new System.Windows.Forms.RadioButton();
            this.radioButtonDT4 = new System.Windows.Forms.RadioButton();
            this.radioButtonDT3 = new System.Windows.Forms.RadioButton();
            this.radioButtonDT2 = new System.Windows.Forms.RadioButton();
            this.radioButtonDT1 = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 106);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 17);
            this.label1.Text = "Notifications Display Time (seconds):";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 153);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(233, 17);
            this.label2.Text = "Terminal Timeout (seconds):";
            // 
            // radioButtonTT1
            // 
            this.radioButtonTT1.Location = new System.Drawing.Point(5, 175);
            this.radioButtonTT1.Name = "radioButtonTT1";
            this.radioButtonTT1.Size = new System.Drawing.Size(41, 21);
            this.radioButtonTT1.TabIndex = 11;
            this.radioButtonTT1.Tag = "30000";
            this.radioButtonTT1.Text = "30";
            // 
            // radioButtonTT2
            // 
            this.radioButtonTT2.Location = new System.Drawing.Point(52, 175);
            this.radioButtonTT2.Name = "radioButtonTT2";
            this.radioButtonTT2.Size = new System.Drawing.Size(41, 21);
            this.radioButtonTT2.TabIndex = 12;
            this.radioButtonTT2.Tag = "60000";
            this.radioButtonTT2.Text = "60";
            // 
            // radioButtonTT3
            // 
            this.radioButtonTT3.Location = new System.Drawing.Point(99, 175);
            this.radioButtonTT3.Name = "radioButtonTT3";
            this.radioButtonTT3.Size = new System.Drawing.Size(41, 21);
            this.radioButtonTT3.TabIndex = 13;
            this.radioButtonTT3.Tag = "90000";
            this.radioButtonTT3.Text = "90";
            // 
            // radioButtonTT4
            // 
            this.radioButtonTT4.Location = new System.Drawing.Point(146, 175);
            this.radioButtonTT4.Name = "radioButtonTT4";
            this.radioButtonTT4.Size = new System.Drawing.Size(50, 21);
            this.radioButtonTT4.TabIndex = 14;
            this.radioButtonTT4.Tag = "120000";
            this.radioButtonTT4.Text = "120";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            this.panel1.Controls.Add(this.radioButtonDT5);
            this.panel1.Controls.Add(this.radioButtonDT4);
            this.panel1.Controls.Add(this.radioButtonDT3);
            this.panel1.Controls.Add(this.radioButtonDT2);
            this.panel1.Controls.Add(this.radioButtonDT1);
            this.panel1.Location = new System.Drawing.Point(1, 125);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(237, 22);
            // 
            // radioButtonDT5
            // 
            this.radioButtonDT5.Location = new System.Drawing.Point(194, 1);
            this.radioButtonDT5.Name = "radioButtonDT5";
            this.radioButtonDT5.Size = new System.Drawing.Size(33, 21);
            this.radioButtonDT5.TabIndex = 12;
            this.radioButtonDT5.Tag = "5000";
            this.radioButtonDT5.Text = "5";
            // 
            // radioButtonDT4
            // 
            this.radioButtonDT4.Location = new System.Drawing.Point(150, 1);
            this.radioButtonDT4.Name = "radioButtonDT4";
            this.radioButtonDT4.Size = new System.Drawing.Size(33, 21);
            this.radioButtonDT4.TabIndex = 11;
            this.radioButtonDT4.Tag = "4000";
            this.radioButtonDT4.Text = "4";
            // 
            // radioButtonDT3
            // 
            this.radioButtonDT3.Location = new System.Drawing.Point(103, 1);
            this.radioButtonDT3.Name = "radioButtonDT3";
            this.radioButtonDT3.Size = new System.Drawing.Size(33, 21);
            this.radioButtonDT3.TabIndex = 10;
            this.radioButtonDT3.Tag = "3000";
            this.radioButtonDT3.Text = "3";
            // 
            // radioButtonDT2
            // 
            this.radioButtonDT2.Location = new System.Drawing.Point(56, 1);
            this.radioButtonDT2.Name = "radioButtonDT2";
            this.radioButtonDT2.Size = new System.Drawing.Size(33, 21);
            this.radioButtonDT2.TabIndex = 9;
            this.radioButtonDT2.Tag = "2000";
            this.radioButtonDT2.Text = "2";
            // 
            // radioButtonDT1
            // 
            this.radioButtonDT1.Location = new System.Drawing.Point(9, 1);
            this.radioButtonDT1.Name = "radioButtonDT1";
            this.radioButtonDT1.Size = new System.Drawing.Size(33, 21);
            this.radioButtonDT1.TabIndex = 8;
            this.radioButtonDT1.Tag = "1000";
            this.radioButtonDT1.Text = "1";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 201);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(233, 17);
            this.label3.Text = "Automatic Keyboard Display:";
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(181, 204);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 150000;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 40);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(240, 25);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(233, 17);
            this.label4.Text = "Print Beginning Balance:";
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(181, 68);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 10;
            // 
            // checkBox3
            // 
            this.checkBox3.Location = new System.Drawing.Point(181, 224);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(15, 14);
            this.checkBox3.TabIndex = 150005;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 222);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(233, 17);
            this.label5.Text = "Activate Trace:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 243);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(233, 17);
            this.label6.Text = "Enable Wi-Fi on Start:";
            // 
            // checkBox4
            // 
            this.checkBox4.Location = new System.Drawing.Point(181, 241);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(15, 14);
            this.checkBox4.TabIndex = 150015;
            // 
            // PreferencesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.checkBox4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.radioButtonTT4);
            this.Controls.Add(this.radioButtonTT3);
            this.Controls.Add(this.radioButtonTT2);
            this.Controls.Add(this.radioButtonTT1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Name = "PreferencesView";
            this.Size = new System.Drawing.Size(238, 258);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButtonTT1;
        private System.Windows.Forms.RadioButton radioButtonTT2;
        private System.Windows.Forms.RadioButton radioButtonTT3;
        private System.Windows.Forms.RadioButton radioButtonTT4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton radioButtonDT5;
        private System.Windows.Forms.RadioButton radioButtonDT4;
        private System.Windows.Forms.RadioButton radioButtonDT3;
        private System.Windows.Forms.RadioButton radioButtonDT2;
        private System.Windows.Forms.RadioButton radioButtonDT1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox4;
    }
}
