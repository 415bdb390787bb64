namespace UI.Features.Redemption
{
    partial class MainView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainView));
            this.workspace3 = new OpenNETCF.IoC.UI.Workspace();
            this.workspace2 = new OpenNETCF.IoC.UI.Workspace();
            this.workspace1 = new OpenNETCF.IoC.UI.Workspace();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // workspace3
            // 
            this.workspace3.BackColor = System.Drawing.Color.White;
            this.workspace3.Location = new System.Drawing.Point(0, 152);
            this.workspace3.Name = "workspace3";
            this.workspace3.Size = new System.Drawing.Size(240, 139);
            this.workspace3.TabIndex = 11;
            this.workspace3.TabStop = false;
            this.workspace3.Text = "workspace3";
            // 
            // workspace2
            // 
            this.workspace2.Location = new System.Drawing.Point(0, 66);
            this.workspace2.Name = "workspace2";
            this.workspace2.Size = new System.Drawing.Size(240, 18);
            this.workspace2.TabIndex = 12;
            this.workspace2.TabStop = false;
            this.workspace2.Text = "workspace2";
            // 
            // workspace1
            // 
            this.workspace1.BackColor = System.Drawing.Color.White;
            this.workspace1.Location = new System.Drawing.Point(0, 89);
            this.workspace1.Name = "workspace1";
            this.workspace1.Size = new System.Drawing.Size(240, 57);
            this.workspace1.TabIndex = 10;
            this.workspace1.TabStop = false;
            this.workspace1.Text = "workspace1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 25);
            // 
            // MainView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.workspace3);
            this.Controls.Add(this.workspace2);
            this.Controls.Add(this.workspace1);
            this.Name = "MainView";
            this.Size = new System.Drawing.Size(245, 301);
            this.ResumeLayout(false);

        }

        #endregion

        private OpenNETCF.IoC.UI.Workspace workspace3;
        private OpenNETCF.IoC.UI.Workspace workspace2;
        private OpenNETCF.IoC.UI.Workspace workspace1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
