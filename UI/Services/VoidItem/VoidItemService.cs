/*
 * Asks how many units of a transaction item to void, offering only the units not yet voided; a
 * multiplier of 5 with 2 voided offers 3. It returns that count, or null when the dialog is
 * cancelled or the count is zero.
 */
using UI.Features.Redemption.FoodBasket;

namespace UI.Services.VoidItem
{
	public class VoidItemService
	{
    public int? VoidItem(TransactionItem transactionItem)
    {
      VoidItemForm voidItemForm = new VoidItemForm();
      voidItemForm.SetItem(transactionItem.StoreItemDescription, transactionItem.Multiplier - transactionItem.VoidMultiplier);
      int? multiplicity = null;
      if (voidItemForm.ShowDialog() == System.Windows.Forms.DialogResult.OK && voidItemForm.Multiplicity > 0)
      {
        multiplicity = voidItemForm.Multiplicity;
      }
      voidItemForm.Dispose();
      return multiplicity;
    }
	}
}
