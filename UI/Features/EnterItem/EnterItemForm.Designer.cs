namespace UI.Features.EnterItem
{
  partial class EnterItemForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterItemForm));
      this.label1 = new System.Windows.Forms.Label();
      this.itemDescriptionLabel = new System.Windows.Forms.Label();
      this.optionsLabel = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.upcpluTextBox = new CustomControls.NumericTextBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(20, 54);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(100, 20);
      this.label1.Text = "UPC / PLU:";
      // 
      // itemDescriptionLabel
      // 
      this.itemDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
      this.itemDescriptionLabel.ForeColor = System.Drawing.Color.RoyalBlue;
      this.itemDescriptionLabel.Location = new System.Drawing.Point(19, 129);
      this.itemDescriptionLabel.Name = "itemDescriptionLabel";
      this.itemDescriptionLabel.Size = new System.Drawing.Size(178, 20);
      this.itemDescriptionLabel.Text = "01234567891234567890";
      // 
      // optionsLabel
      // 
      this.optionsLabel.Location = new System.Drawing.Point(19, 176);
      this.optionsLabel.Name = "optionsLabel";
      this.optionsLabel.Size = new System.Drawing.Size(159, 20);
      this.optionsLabel.Text = "label4";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(0, 0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(205, 205);
      // 
      // upcpluTextBox
      // 
      this.upcpluTextBox.BackColor = System.Drawing.Color.White;
      this.upcpluTextBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
      this.upcpluTextBox.ForeColor = System.Drawing.Color.Black;
      this.upcpluTextBox.Location = new System.Drawing.Point(20, 80);
      this.upcpluTextBox.MaxLength = 17;
      this.upcpluTextBox.Multiline = true;
      this.upcpluTextBox.Name = "upcpluTextBox";
      this.upcpluTextBox.NumberOfDecimalPlaces = 0;
      this.upcpluTextBox.NumberOfWholePlaces = 17;
      this.upcpluTextBox.Size = new System.Drawing.Size(167, 22);
      this.upcpluTextBox.TabIndex = 11;
      this.upcpluTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.upcpluTextBox.TextChanged += new System.EventHandler(this.upcpluTextBox_TextChanged);
      // 
      // EnterItemForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.FromArgb(228, 228, 228);
      this.ClientSize = new System.Drawing.Size(205, 205);
      this.ControlBox = false;
      this.Controls.Add(this.optionsLabel);
      this.Controls.Add(this.itemDescriptionLabel);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.upcpluTextBox);
      this.Controls.Add(this.pictureBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.KeyPreview = true;
      this.Location = new System.Drawing.Point(20, 60);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EnterItemForm";
      this.Text = "EnterItemForm";
      this.TopMost = true;
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EnterItemForm_KeyDown);
      this.ResumeLayout(false);
    }

    private CustomControls.NumericTextBox upcpluTextBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label itemDescriptionLabel;
    private System.Windows.Forms.Label optionsLabel;
    private System.Windows.Forms.PictureBox pictureBox1;
  }
}
