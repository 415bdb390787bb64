using System.Windows.Forms;

namespace UI.Services.ScanItem
{
    /// <summary>
    /// Price and quantity entry for a scanned or keyed item.
    /// </summary>
    public class ScanItemForm : Form
    {
        public decimal Price { get; private set; }

        public int Quantity { get; private set; }

        public void SetItem(string itemNumber, string description, string secondDescription, decimal price, bool requirePriceEntry, bool scaleMerchandise, bool isCVV)
        {
            Price = price;
            Quantity = 1;
        }
    }
}
