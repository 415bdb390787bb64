/*
 * Shows a borderless, top-most dialog of fixed size for one item: three lines of description, a
 * price box and a quantity box, with the Escape and Enter hints docked at the bottom. The caller
 * calls SetItem before showing it and reads Price and Quantity after it returns OK. KeyPreview
 * sends every key to the form's KeyDown handler, which either moves focus or sets DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using UI.Infrastructure.GUI;

namespace UI.Services.ScanItem
{
    /// <summary>
    /// Price and quantity entry for a scanned or keyed item. The price is keyed only where the
    /// item asks for it (price entry, scale or cash-value items); Enter in the price goes on to the
    /// quantity, Enter in the quantity accepts a price and quantity above zero, Escape cancels.
    /// </summary>
    public class ScanItemForm : Form
    {
        private readonly Label descriptionLabel = new Label { Location = new Point(3, 40), Size = new Size(232, 45), TextAlign = ContentAlignment.TopCenter, ForeColor = Color.RoyalBlue };
        private readonly NumericTextBox priceTextBox = new NumericTextBox { Location = new Point(100, 110), Size = new Size(90, 29), NumberOfWholePlaces = 4, NumberOfDecimalPlaces = 2, TextAlign = HorizontalAlignment.Right };
        /// <summary>
        /// Starts at "1"; SetItem does not reset it and only selects its text, so digits typed
        /// there replace it.
        /// </summary>
        private readonly NumericTextBox quantityTextBox = new NumericTextBox { Location = new Point(100, 150), Size = new Size(54, 29), NumberOfWholePlaces = 3, Text = "1", TextAlign = HorizontalAlignment.Center };

        public ScanItemForm()
        {
            // The three controls share one font object.
            descriptionLabel.Font = priceTextBox.Font = quantityTextBox.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            Controls.Add(new Label { Text = "Price:", Location = new Point(3, 114), Size = new Size(90, 20) });
            Controls.Add(new Label { Text = "Quantity:", Location = new Point(3, 154), Size = new Size(90, 20) });
            Controls.Add(new Label { Text = string.Format("{0} {1}", NavigationKey.EscCancel.Label, NavigationKey.EntOK.Label), Dock = DockStyle.Bottom, Height = 20 });
            Controls.Add(descriptionLabel);
            Controls.Add(priceTextBox);
            Controls.Add(quantityTextBox);
            BackColor = Color.White;
            ClientSize = new Size(238, 287);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            // Without KeyPreview the focused text box would take Enter and Escape and the form's
            // handler would not see them.
            KeyPreview = true;
            Text = "Scan Item";
            TopMost = true;
            KeyDown += ScanItemForm_KeyDown;
        }

        public decimal Price { get { return priceTextBox.DecimalValue; } }

        public int Quantity { get { return quantityTextBox.IntValue; } }

        public void SetItem(string itemNumber, string description, string secondDescription, decimal price, bool requirePriceEntry, bool scaleMerchandise, bool isCVV)
        {
            // Number, description and second description each on their own line; a null part shows
            // as a blank line.
            descriptionLabel.Text = string.Format("{0}\n{1}\n{2}", itemNumber, description, secondDescription);
            // Always two decimals, e.g. 3.5 shows as 3.50, with the device culture's decimal
            // separator.
            priceTextBox.Text = price.ToString("0.00");
            priceTextBox.Enabled = requirePriceEntry || scaleMerchandise || isCVV;
            // Focus starts on the price only when it can be keyed; otherwise it goes straight to
            // the quantity.
            ActiveControl = priceTextBox.Enabled ? priceTextBox : quantityTextBox;
            quantityTextBox.SelectAll();
        }

        private void ScanItemForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Setting DialogResult closes the form when it is shown as a dialog; Escape then fails
            // the Enter test below and the handler returns.
            if (e.KeyCode == Keys.Escape)
                DialogResult = DialogResult.Cancel;
            if (e.KeyCode != Keys.Enter)
                return;
            // Enter in the price box only moves focus and never closes the form. In the quantity
            // box, if price or quantity is zero, Enter does nothing and the dialog stays open.
            if (ActiveControl == priceTextBox)
            {
                ActiveControl = quantityTextBox;
                quantityTextBox.SelectAll();
            }
            else if (Price > 0 && Quantity > 0)
                DialogResult = DialogResult.OK;
        }
    }
}
