/*
 * A small topmost dialog that looks up an item by UPC or PLU while the user types, and lets Enter
 * accept it. Each text change starts a search on a BackgroundWorker: DoWork calls SearchItem,
 * which stores the service's answer in itemResult, and the completion handler shows the
 * description or a not-found message. The searchAgain flag holds keystrokes that arrive during a
 * search, so the latest text is searched next. The caller reads SearchItemResult after ShowDialog
 * returns OK, and Escape clears it first.
 */
using System;
using System.Windows.Forms;
using CustomControls;
using OpenNETCF.ComponentModel;
using UI.Infrastructure.GUI;
using UI.Services;

namespace UI.Features.EnterItem
{
  public partial class EnterItemForm : Form
  {
    private BackgroundWorker _backgroundWorker;
    private SearchItemService.SearchItemResult itemResult;
    private SearchItemService searchItemService;
    private bool searchAgain;

    private DateTime transactionDate;
    private String bin;

    public EnterItemForm(SearchItemService searchItemService, String bin, DateTime transactionDate)
    {
      InitializeComponent();
      this.searchItemService = searchItemService;
      this.bin = bin;
      this.transactionDate = transactionDate;

      // Moves the form 30 pixels above the position set in the designer.
      Top -= 30;
      optionsLabel.Text = String.Format("{0} {1}", NavigationKey.EscCancel.Label, NavigationKey.EntOK.Label);
      itemDescriptionLabel.Text = null;

      _backgroundWorker = new BackgroundWorker();
      _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
      _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork);
    }

    public SearchItemService.SearchItemResult SearchItemResult { get { return itemResult; } }

    private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Keys typed while this search ran are searched now, and that search shows its result.
      if (searchAgain)
      {
        searchAgain = false;
        _backgroundWorker.RunWorkerAsync(upcpluTextBox.Text);
        return;
      }

      // A null result means the text was too short or the search threw, so the label is simply
      // cleared.
      if (itemResult == null)
      {
        itemDescriptionLabel.Text = null;
        return;
      }

      if(itemResult.APLRecordNotFound)
      {
        itemDescriptionLabel.Text = "WIC Item not found";
        return;
      }

      if(itemResult.ItemNotFound)
      {
        itemDescriptionLabel.Text = "Item not found";
        return;
      }


      itemDescriptionLabel.Text = itemResult.Item.Description;
    }

    private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      this.SearchItem((String)e.Argument);
    }

    private void upcpluTextBox_TextChanged(object sender, EventArgs e)
    {
      // A BackgroundWorker cannot run two jobs at once, and its completion comes back on this
      // thread: a keystroke during a search leaves the new text to that completion.
      if (_backgroundWorker.IsBusy)
      {
        searchAgain = true;
        return;
      }
      _backgroundWorker.RunWorkerAsync(upcpluTextBox.Text);
    }

    private void SearchItem(String upcplu)
    {
      // Short codes never reach the service: "123" clears itemResult and then the label, while
      // "1234" is searched.
      if (String.IsNullOrEmpty(upcplu) || upcplu.Length < 4)
      {
        itemResult = null;
        return;
      }

      try
      {
        this.itemResult = this.searchItemService.SearchItem(bin, upcplu, this.transactionDate, false);
      }
      catch
      {
        // A failed search leaves no result, so Enter cannot accept an earlier code's item.
        itemResult = null;
      }
    }

    private void EnterItemForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        itemResult = null;
        DialogResult = DialogResult.Cancel;
      }

      // Enter closes the dialog only when the last search found an item; with no result or a
      // not-found flag the key is ignored and typing goes on.
      if (e.KeyCode == Keys.Enter && itemResult != null && !itemResult.APLRecordNotFound && !itemResult.ItemNotFound)
      {
        DialogResult = DialogResult.OK;
      }

    }
  }
}
