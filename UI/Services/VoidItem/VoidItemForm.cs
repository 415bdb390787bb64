/*
 * Borderless, topmost dialog that asks how many units of an item to void. The caller sets the item
 * with SetItem, then reads DialogResult and Multiplicity once the form closes: Escape gives Cancel
 * and Enter gives OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UI.Infrastructure.GUI;

namespace UI.Services.VoidItem
{
    public class VoidItemForm : Form
    {
        private System.ComponentModel.IContainer components;

        private CustomControls.NumericTextBox quantityTextBox;
        private System.Windows.Forms.Label itemDescriptionLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label optionsLabel;
        private System.Windows.Forms.Label multiplicityLabel;
        private System.Windows.Forms.PictureBox pictureBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        /// <summary>
        /// KeyPreview is on so the form's KeyDown sees Enter and Escape even while the quantity box
        /// has focus.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VoidItemForm));
            this.itemDescriptionLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.quantityTextBox = new CustomControls.NumericTextBox();
            this.optionsLabel = new System.Windows.Forms.Label();
            this.multiplicityLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // itemDescriptionLabel
            // 
            this.itemDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.itemDescriptionLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.itemDescriptionLabel.Location = new System.Drawing.Point(3, 95);
            this.itemDescriptionLabel.Name = "itemDescriptionLabel";
            this.itemDescriptionLabel.Size = new System.Drawing.Size(233, 26);
            this.itemDescriptionLabel.Text = "ITEM DESCRIPTION";
            this.itemDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(2, 198);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.Text = "Quantity:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Description:";
            // 
            // quantityTextBox
            // 
            this.quantityTextBox.BackColor = System.Drawing.Color.White;
            this.quantityTextBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.quantityTextBox.Location = new System.Drawing.Point(89, 194);
            this.quantityTextBox.Multiline = true;
            this.quantityTextBox.Name = "quantityTextBox";
            this.quantityTextBox.NumberOfDecimalPlaces = 0;
            this.quantityTextBox.NumberOfWholePlaces = 3;
            this.quantityTextBox.Size = new System.Drawing.Size(54, 29);
            this.quantityTextBox.TabIndex = 16;
            this.quantityTextBox.Text = "1";
            this.quantityTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // optionsLabel
            // 
            this.optionsLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.optionsLabel.Location = new System.Drawing.Point(0, 267);
            this.optionsLabel.Name = "optionsLabel";
            this.optionsLabel.Size = new System.Drawing.Size(238, 20);
            this.optionsLabel.Text = "[options]";
            // 
            // multiplicityLabel
            // 
            this.multiplicityLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.multiplicityLabel.Location = new System.Drawing.Point(149, 196);
            this.multiplicityLabel.Name = "multiplicityLabel";
            this.multiplicityLabel.Size = new System.Drawing.Size(75, 20);
            this.multiplicityLabel.Text = "/ 1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(238, 25);
            // 
            // VoidItemForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(238, 287);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.multiplicityLabel);
            this.Controls.Add(this.optionsLabel);
            this.Controls.Add(this.quantityTextBox);
            this.Controls.Add(this.itemDescriptionLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "VoidItemForm";
            this.Text = "VoidItemForm";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(VoidItemForm_KeyDown);
            this.ResumeLayout(false);

        }
      
        public VoidItemForm()
        {
            InitializeComponent();

            optionsLabel.Text = string.Format("{0} {1}", NavigationKey.EscCancel.Label,
                NavigationKey.EntOK.Label);
        }

        /// <summary>
        /// The quantity starts at the full multiplicity and is capped by it; multiplicity 3 shows
        /// "/3" with 3 in the box.
        /// </summary>
        public void SetItem(string description, int multiplicity)
        {
            itemDescriptionLabel.Text = description;
            multiplicityLabel.Text = string.Format("/{0}", multiplicity);
            quantityTextBox.MaxValue = multiplicity;
            quantityTextBox.Text = multiplicity.ToString();

            quantityTextBox.Focus();
        }

        private void VoidItemForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Escape))
            {
                DialogResult = DialogResult.Cancel;

                Close();
            }
            if (e.KeyCode.Equals(Keys.Enter))
            {
                DialogResult = DialogResult.OK;

                Close();
            }
        }

        /// <summary>
        /// Returns the whole number typed in the box, which is meaningful after Enter closed the
        /// form with OK.
        /// </summary>
        public int Multiplicity
        {
            get
            {
                return quantityTextBox.IntValue;
            }
        }
    }
}
