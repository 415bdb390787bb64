/*
 * Runs one benefit redemption sale at the point-of-sale terminal: it powers the barcode scanner,
 * turns scanned or manually entered items into food-basket lines, and at the end debits the card,
 * commits the saved transaction and prints receipts. StartInteraction builds the food basket from
 * the current transaction's items and may print a beginning balance. Both scans and manual entries
 * funnel into ScanItem, guarded by the shared scanningItem flag and the itemcount limit. Closing
 * is split into DoPreConfirmActions (utilization receipt), GetTransactionAcceptance (participant
 * and split-tender prompts) and ConfirmTransaction (debit, commit, print, close), while
 * CancelTransaction empties the basket, prints receipts and closes. Receipt printing repeats until
 * the receipt confirmation service reports success or the operator declines a retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENVIMEX;
using UI.Helpers;
using System.Windows.Forms;
using UI.Services.ScanItem;
using UI.Features.POS;
using System.Diagnostics;
using UI.Services;
using OpenNETCF.IoC;
using UI.Infrastructure.Stm7700;
using UI.Services.TransactionConfirmation;
using UI.Services.VoidItem;
using RentaRa.WSPI;
using UI.Services.ReceiptConfirmation;


namespace UI.Features.Redemption
{
    /// <summary>
    /// Presenter for the redemption screen. It relies on inherited members such as
    /// _currentTransaction, _repository, _view, _userSettings, _securityService and logger, and
    /// casts _view to MainView wherever it adds or refreshes lines.
    /// </summary>
    public class Presenter : AbstractPOSPresenter
    {
        private VPOS.DeviceCtrl m_DeviceCtrl = new VPOS.DeviceCtrl();
        private ScannerPort sport;

        private SearchItemService searchItemService;
        private ScanItemService scanItemService;
        private VoidItemService voidItemService;
        private ReceiptConfirmationService confirmReceiptService;
        private ConfirmTransactionService confirmTransactionService;
        /// <summary>
        /// Stays null until StartInteraction builds it. ItemsToSell checks for null, but VoidItem,
        /// DoPreConfirmActions, ConfirmTransaction and CancelTransaction dereference it directly.
        /// </summary>
        private FoodBasket.FoodBasket foodBasket;
        /// <summary>
        /// Re-entrancy guard shared by scanner_DataReceived and AddItemManually. While one item is
        /// being processed, including its modal dialogs, further scans are logged and dropped
        /// rather than queued.
        /// </summary>
        private bool scanningItem = false;
        /// <summary>
        /// Counts successful add operations in this session, not units. It is reset in
        /// StartInteraction, incremented only in ScanItem after an accepted add, never decremented
        /// by VoidItem, and compared against PreferencesSettings.MaxItems.
        /// </summary>
        Int32 itemcount = 0;

        private BarCodeScanner stmScanner;

        /// <summary>
        /// Resolves every service from the root work item's service collection once, so all later
        /// calls reuse the same instances.
        /// </summary>
        public Presenter()
        {
            searchItemService = RootWorkItem.Services.Get<SearchItemService>();
            scanItemService = RootWorkItem.Services.Get<ScanItemService>();
            voidItemService = RootWorkItem.Services.Get<VoidItemService>();
            confirmReceiptService = RootWorkItem.Services.Get<ReceiptConfirmationService>();
            confirmTransactionService = RootWorkItem.Services.Get<ConfirmTransactionService>();
        }

        #region AbstractPOSPresenter
        /// <summary>
        /// Powers the scanner before calling the base start, so barcodes can arrive as soon as the
        /// view starts. Returns false when the base start fails or the card is gone for the
        /// beginning-balance print. On any exception it marks the interaction dead, shows the error
        /// and runs OnExitRequested, which also powers the scanner off.
        /// </summary>
        public override bool StartInteraction()
        {
            logger.Debug("+Redemtpion.Presenter.StartInteraction");
            try
            {
                // ScannerPowerOn first unsubscribes and closes, so calling StartInteraction again
                // does not attach the scan handler a second time.
                ScannerPowerOn();

                if (!base.StartInteraction())
                {
                    logger.Debug("-Redemtpion.Presenter.StartInteraction");
                    return false;
                }

                // The basket is seeded from items already on the current transaction, together
                // with the terminal surcharge. PrintBeginningBalance, ScanItem and every later
                // step read it.
                foodBasket = new FoodBasket.FoodBasket(_currentTransaction.Items, _repository.CurrentTerminalSettings.Surcharge, true);

                //Imprime Beginning Balance
                if (_userSettings.PreferencesSettings.PrintBeginningBalance)
                {
                    // CardStillPresent performs a live PAN read on each access, so this is a
                    // device round trip, not a cached flag.
                    if (CardStillPresent)
                    {
                        PrintBeginningBalance();
                    }
                    else
                    {
                        //The card is no longer on the device and could not read the balance.
                        CancelTransaction();
                        logger.Debug("-Redemtpion.Presenter.StartInteraction");
                        return false;
                    }
                }

                ((MainView)_view).StartTransaction();
                // Reset only on the successful path, after the view has started the transaction.
                itemcount = 0;
                logger.Debug("-Redemtpion.Presenter.StartInteraction");
                return true;
            }
            catch (Exception ex)
            {
                // Cleared before OnExitRequested so the base exit logic sees the interaction as
                // already ended.
                _userInteractionAlive = false;
                _view.ShowErrorMessage("Start transaction error: " + ex.Message, ex);
                OnExitRequested();
                logger.Debug("-Redemtpion.Presenter.StartInteraction");
                return false;
            }
        }

        /// <summary>
        /// The scanner is powered off only when the base presenter agrees to exit. If the base
        /// refuses, the scan handler stays attached and keeps delivering barcodes.
        /// </summary>
        public override bool OnExitRequested()
        {
            if (base.OnExitRequested())
            {
                ScannerPowerOff();
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Handles a barcode from the scanner. It drops the scan while another item is in progress,
        /// silently ignores it once MaxItems is reached, looks the code up by card BIN, barcode and
        /// transaction date, reports a miss, and otherwise hands the APL record and item to
        /// ScanItem. The finally block clears the guard on every exit path, including the early
        /// returns.
        /// </summary>
        void scanner_DataReceived(object sender, ScannerEventArgs e)
        {
            logger.DebugFormat("DataReceived: {0}", e.BarcodeValue);

            if (scanningItem)
            {
                logger.Debug("scanning true");
                return;
            }

            scanningItem = true;
            
            try
            {
                // Example: with MaxItems 10, itemcount reaches 10 after the tenth accepted add, 10
                // >= 10 holds, and the eleventh scan is dropped without a message.
                if (itemcount >= _userSettings.PreferencesSettings.MaxItems)
                {
                    return;
                }

                logger.Debug("search upcplu");
                SearchItemService.SearchItemResult item = searchItemService.SearchItem(_currentTransaction.BIN, e.BarcodeValue, _currentTransaction.TransactionDate, true);

                // The APL check comes first, so a code missing from both lookups reports "WIC Item
                // not found".
                if (item.APLRecordNotFound)
                {
                    logger.Debug("APL not found");
                    _view.ShowMessage("New Item", "WIC Item not found");
                    return;
                }

                if (item.ItemNotFound)
                {
                    logger.Debug("Item not found");
                    _view.ShowMessage("New Item", "Item not found");
                    return;
                }

                logger.Debug("Open scan item form");
                ScanItem(item.APLRecord, item.Item);
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or from ScanItem's own unhandled paths are logged and
                // shown here, and the finally block still releases the guard.
                logger.Error("Scan item error: {0}",ex);
                _view.ShowErrorMessage(ex.Message, ex);
            }
            finally
            {
                scanningItem = false;
            }
        }


        /// <summary>
        /// Manual counterpart of the scan handler, with the same guard and the same MaxItems limit.
        /// It opens a modal EnterItemForm that searches with the same service and BIN, and only an
        /// OK result is forwarded to ScanItem. The form is disposed in finally whatever the
        /// outcome.
        /// </summary>
        public void AddItemManually()
        {
            if (scanningItem)
                return;

            Features.EnterItem.EnterItemForm itemForm = null;
            try
            {
                // The flag is set inside the try so the finally clears it even when the MaxItems
                // check returns early.
                scanningItem = true;

                if (itemcount >= _userSettings.PreferencesSettings.MaxItems)
                {
                    return;
                }

                itemForm = new Features.EnterItem.EnterItemForm(searchItemService, _currentTransaction.BIN, _currentTransaction.TransactionDate);
                if (itemForm.ShowDialog() == DialogResult.OK)
                    ScanItem(itemForm.SearchItemResult.APLRecord, itemForm.SearchItemResult.Item);
            }
            finally
            {
                if (itemForm != null) itemForm.Dispose();
                scanningItem = false;
            }
        }

        /// <summary>
        /// Adds one looked-up item to the basket. Being public, it can be called directly,
        /// bypassing the scanningItem guard and the MaxItems check that both callers apply. It
        /// first confirms the card is still readable, asks scanItemService for price and quantity
        /// (a null result adds nothing), then calls foodBasket.TryAdd along the CVV or the standard
        /// path. On success it increments itemcount and adds a view line; exceptions are shown, not
        /// rethrown.
        /// </summary>
        public void ScanItem(UI.Model.APLRecord aplRecord, UI.Model.Item item)
        {
            //Try read the PAN at this point to verify the card is still in place before proceeding
            try
            {
                logger.Debug("MWIC-119: Checking if card is stil present");

                if (!CardStillPresent)
                {
                    // CancelTransaction prints receipts for an empty basket and closes the
                    // interaction, so the item is never added.
                    CancelTransaction();
                    return;
                }

                logger.Debug("MWIC-119: card is still present!");

                UI.Services.ScanItem.ScanItemService.ScanItemResult scItem = scanItemService.ScanItem(aplRecord, item);
                // Stays 0 unless a split tender was accepted, and is passed to the view line as
                // the split portion.
                decimal splitted = 0M;
                if (scItem != null)
                {

                    FoodBasket.AddItemResult result;
                    // For CVV items the tenth TryAdd argument is scItem.Price; for other items it
                    // is aplRecord.BenefitQuantity. The benefit consumed is therefore priced for
                    // CVV and counted otherwise.
                    if (aplRecord.IsCVV)
                    {

                        result = foodBasket.TryAdd(aplRecord.UPCPLU, aplRecord.UPCLength, aplRecord.ItemDescription, item.Description, aplRecord.CategoryCode, aplRecord.CategoryDescription, aplRecord.SubcategoryCode, aplRecord.SubcategoryDescription, aplRecord.BroadbandSubcatDescription, scItem.Price, scItem.Quantity, item.ItemNumber, scItem.Price, aplRecord.HasBroadbandItem, false);
                        // When the basket reports a split tender is needed, the operator sees the
                        // details. On acceptance the add is retried with the final flag true and
                        // the basket's SplittedAmount is captured. On refusal the method returns
                        // with nothing added and no message.
                        if (result.Code == FoodBasket.AddItemResultCode.SplitTenderNeeded)
                        {
                            if (SplitTender.SplitTenderConfirmationForm.SplitTender(result.Details))
                            {
                                result = foodBasket.TryAdd(aplRecord.UPCPLU, aplRecord.UPCLength, aplRecord.ItemDescription, item.Description, aplRecord.CategoryCode, aplRecord.CategoryDescription, aplRecord.SubcategoryCode, aplRecord.SubcategoryDescription, aplRecord.BroadbandSubcatDescription, scItem.Price, scItem.Quantity, item.ItemNumber, scItem.Price, aplRecord.HasBroadbandItem, true);
                                splitted = foodBasket.SplittedAmount;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        result = foodBasket.TryAdd(aplRecord.UPCPLU, aplRecord.UPCLength, aplRecord.ItemDescription, item.Description, aplRecord.CategoryCode, aplRecord.CategoryDescription, aplRecord.SubcategoryCode, aplRecord.SubcategoryDescription, aplRecord.BroadbandSubcatDescription, aplRecord.BenefitQuantity, scItem.Quantity, item.ItemNumber, scItem.Price, aplRecord.HasBroadbandItem, false);
                    }

                    // Only these two codes reject the item. Any other code is treated as an
                    // accepted add, so the count and the view are updated.
                    if (result.Code == FoodBasket.AddItemResultCode.BalanceExeeded || result.Code == FoodBasket.AddItemResultCode.NoBalanceAvailable)
                    {
                        _view.ShowMessage("Scan Item", "Not enough benefits to redeem this item");
                        return;
                    }

                    // Counts add calls, so an add with quantity 3 raises itemcount by one.
                    itemcount++;
                    ((MainView)_view).AddItem(item.Description, scItem.Price, scItem.Quantity, splitted);

                }
            }
            catch (Exception ex)
            {
                _view.ShowErrorMessage(ex.Message, ex);
            }
        }

        /// <summary>
        /// Voids part or all of the basket line at the view row's Index, which must match the
        /// line's position in foodBasket.TransactionItems. An out-of-range index is ignored.
        /// voidItemService returns the multiplier to void, or null when nothing is voided. The view
        /// is then redrawn from the whole item list. itemcount is left unchanged.
        /// </summary>
        internal void VoidItem(CustomControls.TransactionLineViewModel item)
        {
            if (foodBasket.TransactionItems.Count() > item.Index)
            {
                FoodBasket.TransactionItem transactionItem = foodBasket.TransactionItems.ElementAt(item.Index);
                // A line can be voided only while units remain. Example: Multiplier 3 with
                // VoidMultiplier 1 leaves two voidable units; at 3 and 3 the row is skipped.
                if (transactionItem.Multiplier > transactionItem.VoidMultiplier)
                {
                    int? multiplier = voidItemService.VoidItem(transactionItem);

                    if (multiplier != null)
                    {
                        foodBasket.VoidItem(item.Index, multiplier.Value);
                        ((MainView)_view).RefreshTransactionLines(foodBasket.TransactionItems);
                    }
                }
            }
        }

        /// <summary>
        /// False before StartInteraction has built the basket, as well as when it has no lines.
        /// </summary>
        public bool ItemsToSell
        {
            get
            {
                return foodBasket != null && foodBasket.TransactionItems.Count() > 0;
            }
        }

        /// <summary>
        /// First closing step. An empty basket returns false with nothing printed. If the card is
        /// gone, the sale is cancelled and false is returned. Otherwise the utilization receipt is
        /// printed and true is returned. PrintUtilizationReceipt handles print exceptions itself,
        /// so this catch only sees failures from other calls, such as the info message or the
        /// confirmation service.
        /// </summary>
        public bool DoPreConfirmActions()
        {
            try
            {
                if (foodBasket.TransactionItems.Count() == 0)
                {
                    return false;
                }

                if (!CardStillPresent)
                {
                    //The card is no longer on the device and the purchased food cannot be redeemed.
                    CancelTransaction();
                    return false;
                }

                ShowInfoMessage("Printing receipt", "Please wait...");
                PrintUtilizationReceipt();
                return true;
            }
            catch (Exception ex)
            {
                _view.ShowErrorMessage("Print Receipt Error. The transaction could not be completed", ex);
                logger.Error("Print Receipt Error", ex);
                return false;
            }
        }

        /// <summary>
        /// Second closing step. The participant must confirm first. When the basket holds a split
        /// amount, the operator must also confirm that amount, formatted with "$0.00" (12.5 shows
        /// as "$12.50"), and then pass Reconfirmation. Any refusal returns false. With no split,
        /// participant confirmation alone returns true.
        /// </summary>
        public bool GetTransactionAcceptance()
        {
            if (!confirmTransactionService.GetParticipantConfirmation())
            {
                return false;
            }
            if (foodBasket.SplittedAmount > 0)
            {
                if (!SplitTender.SplitTenderConfirmationForm.Confirm(foodBasket.SplittedAmount.ToString("$0.00")))
                {
                    return false;
                }
            }
            if (foodBasket.SplittedAmount > 0 && !SplitTender.SplitTenderConfirmationForm.Reconfirmation())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Final closing step, run in this order: save a temporary transaction, debit the card,
        /// commit, print the ending balance, pause, print the cashier receipt, close. The temporary
        /// record is saved before the debit so it exists to roll back. A save failure aborts before
        /// the card is touched. Once the debit succeeds, any later failure is reported as "benefits
        /// were deducted", and CloseInteraction still runs.
        /// </summary>
        public void ConfirmTransaction()
        {
            logger.Debug("+ConfirmTransaction [MWIC-151]");
            string tmpTransactionFile = null;
            try { tmpTransactionFile = SaveTemporaryTransaction(); }
            catch (Exception ex)
            {
                _view.ShowErrorMessage("Save transaction error. The transaction could not be completed", ex);
                logger.Error("Save transaction error.", ex);
                logger.Debug("-ConfirmTransaction [MWIC-151]");
                return;
            }

            // Preset to the full-debit code, so a basket with no utilization lines skips the debit
            // and later reads the balance as if fully debited.
            WSPI_RETURN_CODE terminalReturnCode = WSPI_RETURN_CODE.ENTIRE_UTILIZATION_DEBITED;

            ShowInfoMessage("Updating Balance", "Please wait...");
            byte[] signature;
            List<WICItemStructure> items = foodBasket.Utilization.Cast<WICItemStructure>().ToList();
            if (items.Count == 0)
            {
                // An empty signature makes CommitTransaction store empty signature text.
                signature = new byte[0];
            }
            else
            {
                terminalReturnCode = WICRegisterService.Instance.DebitBalance(_currentTransaction.TrxReference, items, out signature);

                // The sale is abandoned only when no signature came back and the code is not a
                // full debit. A partial debit that returns a signature continues to commit.
                if ((signature.Length == 0 && terminalReturnCode != WSPI_RETURN_CODE.ENTIRE_UTILIZATION_DEBITED))
                {
                    if (GetWSPIMode() != PROCESSING_MODE.TRAINING)
                    {
                        // Training mode saved no temporary record (SaveTemporaryTransaction
                        // returns an empty string), so there is nothing to roll back.
                        _repository.RollbackTransaction(tmpTransactionFile);
                    }

                    WICRegisterService.Instance.ShowMessage(RentaRa.WSPI.Settings.TerminalPhrases.Phrase.CARD_REMOVED_TRX_INVALID, true);
                    CancelTransaction();
                    logger.Debug("-ConfirmTransaction [MWIC-151]");
                    return;
                }
            }

            try
            {
                ShowInfoMessage("Printing Receipt", "Please wait...");
                CommitTransaction(signature, tmpTransactionFile);
                if (GetWSPIMode() == PROCESSING_MODE.TRAINING)
                {
                    PrintEndingBalanceTrainingMode();
                }
                else
                {
                    // Any code other than a full debit is passed as cardremoved, so the balance is
                    // not re-read and the receipt says the card was removed.
                    PrintEndingBalance(terminalReturnCode != WSPI_RETURN_CODE.ENTIRE_UTILIZATION_DEBITED);
                }
                System.Threading.Thread.Sleep(500);
                PrintCashierReceipt();
            }
            catch (Exception ex)
            {
                _view.ShowErrorMessage("Confirm transaction error.The benefits were deducted!.", ex);
                logger.Error("Save transaction error.", ex);
            }
            CloseInteraction();
            logger.Debug("-ConfirmTransaction [MWIC-151]");
        }

        /// <summary>
        /// Clears the basket before printing, so both the utilization receipt and the cashier
        /// receipt are printed from an empty basket. If any step throws, the later steps, including
        /// CloseInteraction, are skipped and the error is shown.
        /// </summary>
        public void CancelTransaction()
        {
            try
            {
                ShowInfoMessage("Canceling transaction", "Please wait...");
                foodBasket.Clear();
                PrintUtilizationReceipt();
                PrintCashierReceipt();
                CloseInteraction();
            }
            catch(Exception ex)
            {
                _view.ShowErrorMessage("Cancel transaction error.", ex);
                logger.Error("Cancel transaction error.", ex);
            }
        }

        #region private
        /// <summary>
        /// Builds the record that ConfirmTransaction saves before debiting, returning the
        /// repository's handle for it. That handle is later passed to RollbackTransaction or
        /// ConfirmTransaction. In training mode nothing is stored and an empty string is returned.
        /// decimal.Parse throws on a non-numeric IssuingEntity, which the caller reports as a save
        /// error.
        /// </summary>
        private string SaveTemporaryTransaction()
        {
            logger.Debug("+SaveTemporaryTransaction [MWIC-151]");
            if (GetWSPIMode() == PROCESSING_MODE.TRAINING)
            {
                return string.Empty;
            }

            Model.Transaction transaction = new Model.Transaction()
            {
                BIE = !string.IsNullOrEmpty(_currentTransaction.IssuingEntity) ? decimal.Parse(_currentTransaction.IssuingEntity) : new decimal?(),
                IssuingDate = _currentTransaction.IssuingDate,
                BIN = _currentTransaction.WICAuthority.BIN,
                CashierNumber = _securityService.Cashier.CashierNumber,
                FirstDateToSpend = _currentTransaction.FirstDateToSpend,
                PAN = _currentTransaction.PAN,
                TransactionDate = _currentTransaction.TransactionDate,
                TraceAuditNumber = _currentTransaction.TraceAuditNumber,
                TransactionAmount = 0
            };

            // TransactionAmount is the sum of quantity times price over the claim lines. Example:
            // 2 × 3.49 plus 1 × 4.00 gives 10.98.
            foreach (var claimline in foodBasket.ClaimFileLines)
            {
                transaction.AddDetail(new Model.TransactionDetail()
                {
                    CategoryCode = claimline.CategoryCode,
                    CategoryDescription = claimline.CategoryDescription,
                    ItemDescription = claimline.ItemDescription,
                    ItemNumber = claimline.ItemNumber,
                    SubcategoryCode = claimline.SubcategoryCode,
                    SubcategoryDescription = claimline.SubcategoryDescription,
                    UPCPLU = claimline.UPCPLU,
                    UPCLength = claimline.UPCLength,
                    Price = claimline.ItemPrice,
                    PurchasedUnits = claimline.PurchaseUnits,
                    PurchaseQuantity = claimline.PurchaseQuantity
                   
                });

                // MWIC-302 Swipe Claims need to check for "19"
                if (claimline.CategoryCode.Equals("19"))
                {
                    transaction.TransactionAmount = transaction.TransactionAmount + (claimline.PurchaseQuantity * claimline.ItemPrice);
                }
                else
                {
                    transaction.TransactionAmount = transaction.TransactionAmount + (claimline.PurchaseQuantity * claimline.ItemPrice);
                }
            }

            logger.Debug("-SaveTemporaryTransaction [MWIC-151]");
            return _repository.SaveTempTransaction(transaction);
        }

        /// <summary>
        /// Confirms the temporary transaction in the repository with the debit signature as text,
        /// and does nothing in training mode. A non-empty signature must hold at least 12 bytes, or
        /// Array.Copy throws. Bytes 0–3, 4–7 and 8–11 are each hex-encoded and placed after the
        /// fixed markers in the format string, and any bytes beyond 12 are ignored.
        /// </summary>
        private void CommitTransaction(byte[] signature, string tmpTransactionFile)
        {
            logger.Debug("+CommitTransaction [MWIC-151]");
            if (GetWSPIMode() == PROCESSING_MODE.TRAINING)
            {
                return;
            }

            string txtSignature = string.Empty;
            if (signature.Length > 0)
            {
                byte[] bSeed = new byte[4];
                byte[] bCVer = new byte[4];
                byte[] bNVer = new byte[4];

                Array.Copy(signature, bSeed, 4);
                Array.Copy(signature, 4, bCVer, 0, 4);
                Array.Copy(signature, 8, bNVer, 0, 4);

                string seed = BinaryHelper.ByteArrayToHexString(bSeed);
                string cVer = BinaryHelper.ByteArrayToHexString(bCVer);
                string nVer = BinaryHelper.ByteArrayToHexString(bNVer);

                txtSignature = string.Format("8101008204{0}8304{1}8404{2}", seed, cVer, nVer);
            }
            _repository.ConfirmTransaction(txtSignature, tmpTransactionFile);
            logger.Debug("-CommitTransaction [MWIC-151]");
        }

        /// <summary>
        /// Powers the scanner off after the base dispose, so the scan handler is detached even if
        /// the exit path never ran.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ScannerPowerOff();
        }

        /// <summary>
        /// Retry loop shared in shape by the receipt printers here. A print exception asks the
        /// operator whether to try again, showing its message. A print that does not throw asks
        /// whether the receipt came out, and loops if not. The loop ends only when the operator
        /// declines a retry or confirms success, so print errors never propagate.
        /// FirstDateToSpend.Value throws when it is null, and that exception is turned into a retry
        /// prompt like any other.
        /// </summary>
        public void PrintUtilizationReceipt()
        {
            bool printAgain = true;
            Exception lastException = null;
            while (printAgain)
            {
                try
                {
                    // Reset on each pass so an earlier failure does not trigger the retry prompt
                    // after a later print succeeds.
                    lastException = null;
                    new ReceiptPrinter().PrintUtilizationReceipt(_securityService.Cashier, _currentTransaction.TransactionDate,
                                                           _currentTransaction.TransactionNumber,
                                                           _currentTransaction.TraceAuditNumber,
                                                           _currentTransaction.WICAuthority,
                                                           _currentTransaction.PAN,
                                                           _currentTransaction.FirstDateToSpend.Value,
                                                           _currentTransaction.ExpirationDate,
                                                           foodBasket.Utilization.ToList(),
                                                           foodBasket.TransactionItems);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    lastException = ex;
                }
                finally
                {
                    if (lastException != null)
                    {                        
                        printAgain = confirmReceiptService.PrintAgain(string.Format("{0}. Try again ?", lastException.Message));
                    }
                    else
                    {
                        printAgain = !confirmReceiptService.ReceiptSuccessfullyPrinted();
                    }
                }
            }
        }

        /// <summary>
        /// Prints the ending balance after a debit. Unless cardremoved is already set, it re-reads
        /// the balance from the card for today. Because the locals are out arguments, ReadBalance
        /// replaces their defaults whenever it returns.
        /// </summary>
        private void PrintEndingBalance(bool cardremoved)
        {
            logger.Debug("+PrintEndingBalance");
            DateTime expirationDate = _currentTransaction.ExpirationDate;
            DateTime firstDateToSpend = _currentTransaction.FirstDateToSpend.Value;
            string issuingEntity = _currentTransaction.IssuingEntity;
            DateTime issuingDate = _currentTransaction.IssuingDate;
            string caseNumber;
            List<WICItemStructure> remainingItemBalance = foodBasket.RemainingItems.ToList();
            NextMonthBenefits nextMonthBenefits;
            STATUS_CHANGE_CODE statusCode;
            bool balanceReadFailed = false;
            DateTime today = WindowsCE.DateTime.Now.Date;
            if (!cardremoved)
            {
                logger.Debug("+ReadBeginningBalance [MWIC-151]");
                ShowInfoMessage("Reading Balance", "Please wait...");

                WSPI_RETURN_CODE retCode = WICRegisterService.Instance.ReadBalance(today, false, out expirationDate,
                    out firstDateToSpend, out issuingEntity, out issuingDate, out caseNumber,
                    out remainingItemBalance, out nextMonthBenefits, out statusCode);

                // Manual intervention and double failure switch to the card-removed receipt. The
                // listed success-like codes print the balance just read. Any other code prints
                // whatever ReadBalance returned, marked "Balance could not be read".
                switch (retCode)
                {
                    case WSPI_RETURN_CODE.MANUAL_INTERVENTION_REQUIRED:
                    case WSPI_RETURN_CODE.TWO_FAILURES_REQUIRE_EBT_VOUCHER:
                        {
                            cardremoved = true;
                            break;
                        }
                    case WSPI_RETURN_CODE.ENTIRE_UTILIZATION_DEBITED:
                    case WSPI_RETURN_CODE.PARTIAL_UTILIZATION_DEBITED:
                    case WSPI_RETURN_CODE.WSPI_ZERO_BENEFITS:
                    case WSPI_RETURN_CODE.BAD_BIN:
                    case WSPI_RETURN_CODE.BIN_NOT_FOUND:
                        {
                            //Do nothing 
                            break;
                        }
                    default:
                        {
                            balanceReadFailed = true;
                            break;
                        }
                }
            }
            bool printAgain = true;
            Exception lastException = null;
            while (printAgain)
            {
                try
                {
                    lastException = null;
                    ReceiptPrinter receiptPrinter = new ReceiptPrinter();
                    if (cardremoved)
                    {
                        // The card-removed receipt uses the transaction's original expiration date
                        // and an empty item list.
                        receiptPrinter.PrintWICEndingBalance(_securityService.Cashier, today,
                                                             _currentTransaction.TransactionNumber,
                                                             _currentTransaction.TraceAuditNumber,
                                                             _currentTransaction.WICAuthority, _currentTransaction.PAN,
                                                             _currentTransaction.ExpirationDate,
                                                             "** Card was removed **", new List<WICItemStructure>());
                    }
                    else
                    {
                        receiptPrinter.PrintWICEndingBalance(_securityService.Cashier, today, _currentTransaction.TransactionNumber,
                                                             _currentTransaction.TraceAuditNumber,
                                                             _currentTransaction.WICAuthority,
                                                             _currentTransaction.PAN, expirationDate, balanceReadFailed ? "Balance could not be read" : "",
                                                             remainingItemBalance);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    lastException = ex;
                }
                finally
                {
                    if (lastException != null)
                    {
                        printAgain = confirmReceiptService.PrintAgain(string.Format("{0}. Try again", lastException.Message));
                    }
                    else
                    {
                        printAgain = !confirmReceiptService.ReceiptSuccessfullyPrinted();
                    }
                }
            }
            logger.Debug("-PrintEndingBalance");
        }

        /// <summary>
        /// Training-mode ending balance, built without reading the card. If today is past
        /// ExpirationDate, it prints next-month benefits when today falls within their spend
        /// window, and otherwise a receipt with no expiration date and no items. If today is not
        /// past ExpirationDate, it prints the basket's remaining items under the transaction date.
        /// Example: if ExpirationDate was yesterday and the next-month window spans today, the
        /// next-month items and their end date are printed.
        /// </summary>
        private void PrintEndingBalanceTrainingMode()
        {
            logger.Debug("+PrintEndingBalance Training");
            DateTime today = WindowsCE.DateTime.Now.Date;
            bool printAgain = true;
            Exception lastException = null;
            while (printAgain)
            {
                try
                {
                    lastException = null;
                    if (today > _currentTransaction.ExpirationDate)
                    {

                        if (_currentTransaction.NextMonthBenefits != null &&
                            _currentTransaction.NextMonthBenefits.FirstDateToSpendDate <= today &&
                            _currentTransaction.NextMonthBenefits.EndDateToSpendDate >= today)
                        {
                            new ReceiptPrinter().PrintWICEndingBalance(_securityService.Cashier, today, _currentTransaction.TransactionNumber,
                                                                _currentTransaction.TraceAuditNumber,
                                                                 _currentTransaction.WICAuthority,
                                                                 _currentTransaction.PAN, _currentTransaction.NextMonthBenefits.EndDateToSpendDate,
                                                                 string.Empty, _currentTransaction.NextMonthBenefits.Items);
                        }
                        else
                        {
                            new ReceiptPrinter().PrintWICEndingBalance(_securityService.Cashier, today, _currentTransaction.TransactionNumber,
                                                                _currentTransaction.TraceAuditNumber,
                                                                 _currentTransaction.WICAuthority,
                                                                 _currentTransaction.PAN, null,
                                                                 string.Empty, new List<WICItemStructure>());
                        }
                    }
                    else
                    {
                        new ReceiptPrinter().PrintWICEndingBalance(_securityService.Cashier, _currentTransaction.TransactionDate, _currentTransaction.TransactionNumber,
                                                            _currentTransaction.TraceAuditNumber,
                                                             _currentTransaction.WICAuthority,
                                                             _currentTransaction.PAN, _currentTransaction.ExpirationDate,
                                                             string.Empty,
                                                             foodBasket.RemainingItems.ToList());
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    lastException = ex;
                }
                finally
                {
                    if (lastException != null)
                    {
                        printAgain = confirmReceiptService.PrintAgain(string.Format("{0}. Try again", lastException.Message));
                    }
                    else
                    {
                        printAgain = !confirmReceiptService.ReceiptSuccessfullyPrinted();
                    }
                }
            }
            logger.Debug("-PrintEndingBalance Training");
        }

        /// <summary>
        /// Same retry loop as the utilization receipt, printing the whole basket together with the
        /// terminal surcharge.
        /// </summary>
        private void PrintCashierReceipt()
        {
            bool printAgain = true;
            Exception lastException = null;
            while (printAgain)
            {
                try
                {
                    lastException = null;
                    new ReceiptPrinter().PrintCashierReceipt(_securityService.Cashier,
                                _currentTransaction.TransactionDate, _currentTransaction.TransactionNumber,
                                _currentTransaction.TraceAuditNumber, foodBasket,
                                _repository.CurrentTerminalSettings.Surcharge);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    lastException = ex;
                }
                finally
                {
                    if (lastException != null)
                    {                        
                        printAgain = confirmReceiptService.PrintAgain(string.Format("{0}. Try again", lastException.Message));
                    }
                    else
                    {
                        printAgain = !confirmReceiptService.ReceiptSuccessfullyPrinted();
                    }                  
                }
            }
        }

        /// <summary>
        /// Unlike the other printers, a print exception is only logged, with no retry prompt. After
        /// every attempt, failed or not, the operator is asked whether the receipt printed. The
        /// loop then waits 300 ms and pumps the message queue with Application.DoEvents before the
        /// next attempt. It reads the basket's remaining items, so it runs only after
        /// StartInteraction has built the basket.
        /// </summary>
        private void PrintBeginningBalance()
        {
            bool printAgain = true;
            while (printAgain)
            {
                try
                {
                    new ReceiptPrinter().PrintWICBeginningBalance(_securityService.Cashier,
                        _currentTransaction.TransactionDate, _currentTransaction.TransactionNumber,
                        _currentTransaction.TraceAuditNumber, _currentTransaction.WICAuthority,
                        _currentTransaction.PAN, _currentTransaction.FirstDateToSpend.Value,
                        _currentTransaction.ExpirationDate, foodBasket.RemainingItems.ToList());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message, e);
                }
                finally
                {
                    printAgain = !confirmReceiptService.ReceiptSuccessfullyPrinted();
                    System.Threading.Thread.Sleep(300);
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Closes the device and removes any earlier subscription of this handler before
        /// subscribing and enabling, so each barcode reaches scanner_DataReceived once. Errors are
        /// logged and rethrown, and StartInteraction's catch reports them.
        /// </summary>
        private void ScannerPowerOn()
        {
            logger.Debug("ScannerPowerOn start");
            try
            {                
                ScannerPowerOff();
                BarcodeContainer.Instance.DataReceived += scanner_DataReceived;
                BarcodeContainer.Instance.Enable();
            }
            catch (Exception ex)
            {
                logger.Error("ScannerPowerOnError", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so Dispose, OnExitRequested and ScannerPowerOn continue
        /// past a failed close.
        /// </summary>
        private void ScannerPowerOff()
        {
            try
            {
                BarcodeContainer.Instance.DataReceived -= scanner_DataReceived;
                BarcodeContainer.Instance.Close();
            }
            catch (Exception ex)
            {
                logger.Error("ScannerPowerOff error", ex);
            }
        }

        /// <summary>
        /// Only an APPROVED PAN read counts as present; any other return code is treated as card
        /// removed.
        /// </summary>
        bool CardStillPresent
        {
            get {
                return WICRegisterService.Instance.TryReadPAN() == WSPI_RETURN_CODE.APPROVED;
            }
        }

        WSPI_RETURN_CODE ReconnectCard()
        {
            return WICRegisterService.Instance.ReconnectCard(((WELBEZOTerminalHelper)WICRegisterService.Instance.TerminalHelper).SAMPin);
        }
        
        #endregion
    }
}
