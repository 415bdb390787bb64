/*
 * Runs cashier sign-in and redemption from the main menu end to end, then checks the card taken
 * out, the stored transactions and the receipts written to printer.txt. SignIn seeds TerminalData,
 * applies the preferences, starts the program and signs cashier 1001 in, and NewTransaction
 * inserts the card and keys its PIN. Answer calls set up keys for dialogs of a given title ahead
 * of the key press that opens them. FoodBasketTests checks the basket's limits, split tender and
 * voids without any screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.IoC;
using RentaRa.WSPI;
using UI.Features;
using UI.Features.Redemption;
using UI.Features.Redemption.FoodBasket;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cashier sign-in and redemption from the main menu, against the simulated card and the
    /// printer stand-in, on the terminal data of TerminalData.
    /// </summary>
    public class RedemptionTests : ProgramDriver
    {
        /// <summary>
        /// The tests read the printed receipts from printer.txt beside the test assembly. The
        /// constructor deletes the file, and xUnit builds a new instance for each test, so each
        /// test sees only its own receipts.
        /// </summary>
        private static readonly string Printer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.txt");
        private FormStack stack;
        /// <summary>
        /// Set by SignIn or by a test; Dispose stops its presenter.
        /// </summary>
        private MainView view;

        public RedemptionTests()
        {
            File.Delete(Printer);
        }

        /// <summary>
        /// The process goes on: the screen's idle timer and card session end with the test.
        /// </summary>
        public override void Dispose()
        {
            if (view != null)
                view.Presenter.Dispose();
            WICRegisterService.Instance.CloseSession();
            base.Dispose();
        }

        /// <summary>
        /// Signs cashier 1001 in for a redemption, with the preferences changed as given.
        /// </summary>
        private MainView SignIn(string mode = null, Action<PreferencesSettings> preferences = null)
        {
            // Preferences are changed and saved before Run, so the program that starts reads them.
            UserSettingsService userSettings = TerminalData.Seed(mode);
            if (preferences != null)
                preferences(userSettings.PreferencesSettings);
            userSettings.PreferencesSettings.Save();
            stack = Run();
            Press(Keys.D1);
            // Cashier number and password, each followed by Enter; 42 is the password that works,
            // as the sign-in test shows with 99 refused.
            Type(container, "1001\r42\r");
            return view = Assert.IsType<MainView>(stack.Current);
        }

        /// <summary>
        /// F1 with the card inserted and its PIN keyed: the sale screen.
        /// </summary>
        private void NewTransaction()
        {
            // The PIN answer is set up before F1, the key that reads the card.
            TerminalData.Insert();
            Answer("PIN", "1234\r");
            Press(Keys.F1);
            Assert.IsType<TransactionView>(stack.Current);
        }

        /// <summary>
        /// For Enter: the code keyed, Enter once the item shows, then the price and quantity
        /// form's keys (none when the form is not expected).
        /// </summary>
        private void EnterItem(string code, string scanItemKeys)
        {
            Answer("EnterItemForm", code);
            // Waits until the item form shows one of the known item descriptions, then types Enter
            // into that form; with scanItemKeys null, no Scan Item answer is set up.
            When(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "EnterItemForm" && Texts(f).Any(TerminalData.Descriptions.Contains)), () =>
                Type(Application.OpenForms.Cast<Form>().Single(f => f.Text == "EnterItemForm"), "\r"));
            if (scanItemKeys != null)
                Answer("Scan Item", scanItemKeys);
        }

        private void Key(string code, string scanItemKeys)
        {
            EnterItem(code, scanItemKeys);
            Press(Keys.Enter);
        }

        /// <summary>
        /// F2 and every question answered yes; the receipts print once each.
        /// </summary>
        private void Confirm(params string[] splitTenderKeys)
        {
            // Set up in this order: a receipt question, the confirmation, one Split Tender answer
            // per item of splitTenderKeys, two more receipt questions, then the card removal, all
            // before F2.
            Answer("Print Receipt", "y");
            Answer("Confirm Transaction", "y");
            foreach (string keys in splitTenderKeys)
                Answer("Split Tender", keys);
            Answer("Print Receipt", "y");
            Answer("Print Receipt", "y");
            EnterAndRemoveCard();
            Press(Keys.F2);
        }

        private static string[] Lines(TransactionView view)
        {
            // The sale lines are the items of the single ListBox inside the single custom
            // TransactionView control.
            return view.Controls.OfType<CustomControls.TransactionView>().Single().Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// The benefits of record 1 of the card taken out: category, subcategory, units (cents).
        /// </summary>
        private static string Benefits()
        {
            // Bytes 13 to 30 of record 1 of file 1207 give 36 hex digits, one 12-digit group per
            // benefit. A balance of 36.00 OZ of cereal reads 050100003600, and 12.00 OZ reads
            // 050100001200.
            return CardTests.Hex(CardTests.CardData(TerminalData.Removed, "1207", 1).Skip(13).Take(18));
        }

        private static List<Transaction> Transactions()
        {
            return RootWorkItem.Services.Get<RepositoryService>().ReadTransactions().ToList();
        }

        /// <summary>
        /// The last receipt of that title printed, up to its lane line.
        /// </summary>
        private static string Receipt(string title)
        {
            string printed = File.ReadAllText(Printer);
            // Takes the last occurrence, so earlier receipts of the same title are skipped; a
            // missing title or lane line makes Substring throw, which fails the test.
            int start = printed.LastIndexOf(title);
            return printed.Substring(start, printed.IndexOf("Lane Id", start) - start);
        }

        [Fact]
        public void ACashierOfTheListSignsInAfterTheClockCheckAndTheRedemptionScreenOpens()
        {
            TerminalData.Seed();
            stack = Run();
            Press(Keys.D1);
            CashierLogin login = Assert.IsType<CashierLogin>(stack.Current);
            // Password 99 is refused: the login screen stays, one notification says so, and no
            // cashier is set.
            Type(container, "1001\r99\r");
            Assert.Same(login, stack.Current);
            Assert.Contains("Invalid cashier or password", Texts(Notifications().Single()));
            Assert.Null(RootWorkItem.Services.Get<SecurityService>().Cashier);

            // Only Enter is typed for the cashier field before password 42, and cashier 1001 is
            // signed in.
            Type(container, "\r42\r");
            view = Assert.IsType<MainView>(stack.Current);
            Assert.Equal("1001", RootWorkItem.Services.Get<SecurityService>().Cashier.CashierNumber);
            Assert.True(view.Presenter.Initialized);
            Assert.True(view.Controls.Find("F1_New_Trx", true).Single().Visible);
            Assert.True((DateTime.Now - RootWorkItem.Services.Get<RepositoryService>().GetTerminalTimeStamp().Timestamp.Value).TotalMinutes < 1);
        }

        [Fact]
        public void NewTransactionReadsTheCardAfterItsPinAndPrintsTheBeginningBalance()
        {
            SignIn(preferences: p => p.PrintBeginningBalance = true);
            TerminalData.Insert();
            Answer("PIN", "1234\r");
            Answer("Print Receipt", "y");
            Press(Keys.F1);
            Assert.IsType<TransactionView>(stack.Current);
            // Pumps messages for up to 10 × 50 ms until the main window holds the focus again.
            for (int i = 0; i < 10 && !container.ContainsFocus; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(container.ContainsFocus, "the keys went back to the main window");
            string receipt = Receipt("WIC Beginning Balance");
            // The beginning balance lists each benefit with its units: 4.00 GAL of milk, 8.00 $ of
            // fruits and vegetables and 36.00 OZ of cereal.
            Assert.Contains("  4.00 GAL    WHOLE MILK", receipt);
            Assert.Contains("  8.00 $      FRUITS AND VEGETAB", receipt);
            Assert.Contains(" 36.00 OZ     BREAKFAST CEREAL", receipt);
            Assert.Contains("MIDNIGHT on 12/31/2099", receipt);
        }

        [Fact]
        public void ASaleOfAScannedAndAKeyedItemDebitsTheCardStoresOneTransactionAndPrintsItsReceipts()
        {
            using (HardwareTests.PtyPair scanner = new HardwareTests.PtyPair("COM3"))
            {
                SignIn();
                NewTransaction();
                Answer("Scan Item", "\r");
                // The test plays the scanner on COM3 and sends the milk code ending in CR LF,
                // after the Scan Item answer has been set up.
                scanner.Send(Encoding.ASCII.GetBytes(TerminalData.Milk + "\r\n"));
                TransactionView view = (TransactionView)stack.Current;
                // Waits up to 100 × 50 ms for the scanned line to show before the next item is
                // keyed.
                for (int i = 0; i < 100 && Lines(view).Length == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                // Corn flakes with quantity 2 cost 2 × 4.29 = 8.58; with 3.49 for the milk, the
                // sale totals 12.07.
                Key("07084700047", "2\r");
                Assert.Equal(new[] { "WHOLE MILK 1 GAL 1 Ea. 3.49 3.49", "CORN FLAKES 12 OZ 2 Ea. 4.29 8.58" }, Lines(view));

                Answer("Print Receipt", "n");
                Confirm();
            }
            Assert.IsType<MainView>(stack.Current);
            // Milk goes from 4.00 to 3.00 GAL (000300) and cereal from 36.00 to 12.00 OZ (001200)
            // for two 12 OZ boxes; the 8.00 $ group is unchanged.
            Assert.Equal("020101000300" + "190000000800" + "050100001200", Benefits());
            Transaction sale = Transactions().Single();
            Assert.Equal(new[] { "1001", "610001", "6100010000012349", "121", "12.07" },
                new[] { sale.CashierNumber, sale.BIN, sale.PAN, sale.TraceAuditNumber.ToString(), sale.TransactionAmount.Value.ToString("0.00") });
            Assert.StartsWith("8101008204", sale.ICC);
            Assert.Equal(new[] { "1234567890 1 1.00", "7084700047 2 24.00" }, sale.Details.Select(d => d.ItemNumber.ToString("0") + " " + d.PurchaseQuantity.ToString("0") + " " + d.PurchasedUnits.ToString("0.00")));
            Assert.Contains("  1.00 GAL    WHOLE MILK" + Environment.NewLine + "              MILK WHOLE GALLON", Receipt("WIC Utilization Receipt"));
            Assert.Contains(" 24.00 OZ     BREAKFAST CEREAL", Receipt("WIC Utilization Receipt"));
            Assert.Contains("  3.00 GAL    WHOLE MILK", Receipt("WIC Ending Balance"));
            Assert.Contains(" 12.00 OZ     BREAKFAST CEREAL", Receipt("WIC Ending Balance"));
            string cashier = Receipt("Cashier Receipt");
            Assert.Contains("CORN FLAKES 12 OZ         8.58 W", cashier);
            Assert.Contains("*****BALANCE             12.07", cashier);
            Assert.Contains("TOTAL NUMBER OF ITEMS SOLD: 3", cashier);
            // Splitting on the title gives three parts, so the utilization receipt was printed
            // twice.
            Assert.Equal(3, File.ReadAllText(Printer).Split(new[] { "WIC Utilization Receipt" }, StringSplitOptions.None).Length);
            // One stored sale leaves the transaction counter at 2.
            Assert.Equal(2, RootWorkItem.Services.Get<UserSettingsService>().TransactionsSettings.CurrentTrxNumber);
        }

        [Fact]
        public void AThirteenDigitEanKeyedWithItsCheckDigitIsFound()
        {
            SignIn();
            NewTransaction();
            Key("0012345678905", "\r");
            Assert.Equal(new[] { "WHOLE MILK 1 GAL 1 Ea. 3.49 3.49" }, Lines((TransactionView)stack.Current));
        }

        [Fact]
        public void ACashValueItemBeyondItsDollarsIsSplitWithOtherTenderAndTheEmptiedCardShowsZeros()
        {
            SignIn();
            NewTransaction();
            // Milk at 4 × 3.49 = 13.96 and cereal at 3 × 4.29 = 12.87 use those benefits up;
            // bananas at 10.00 exceed the 8.00 $ balance, so Split Tender is answered before the
            // item is added.
            Key("01234567890", "4\r");
            Key("07084700047", "3\r");
            EnterItem("4011", "1000\r\r");
            Answer("Split Tender", "\r");
            Press(Keys.Enter);
            Assert.Equal("BANANAS 1 Ea. 10.00 10.00", Lines((TransactionView)stack.Current).Last());
            Confirm("\r", "\r");
            Assert.Equal("020101000000" + "190000000000" + "050100000000", Benefits());
            // The amount is 13.96 + 12.87 + 10.00 = 36.83, which includes the 2.00 paid by other
            // tender.
            Assert.Equal(36.83m, Transactions().Single().TransactionAmount);
            string cashier = Receipt("Cashier Receipt");
            // The cashier receipt shows the bananas on two lines, 8.00 and 2.00 with different
            // marks, and 2.00 of other tender.
            Assert.Contains("BANANAS                   8.00 W", cashier);
            Assert.Contains("BANANAS                   2.00 F", cashier);
            Assert.Contains("     OTHER TENDER         2.00", cashier);
            Assert.Contains("  0.00 OZ     BREAKFAST CEREAL", Receipt("WIC Ending Balance"));
        }

        [Fact]
        public void VoidingPartOfAQuantityGivesItsBenefitsBack()
        {
            SignIn();
            NewTransaction();
            Key("07084700047", "3\r");
            // Voids 1 of the 3 boxes; the other 2 use 24 OZ, so 12.00 OZ stays on the card and the
            // stored detail has quantity 2.
            Answer("VoidItemForm", "1\r");
            Press(Keys.F3);
            Assert.Equal("VOID CORN FLAKES 12 OZ 1 Ea. 4.29 -4.29", Lines((TransactionView)stack.Current).Last());
            Confirm();
            Assert.Equal("050100001200", Benefits().Substring(24));
            Assert.Equal(2, Transactions().Single().Details.Single().PurchaseQuantity);
            Assert.Contains("V CORN FLAKES 12 OZ      -4.29 W", Receipt("Cashier Receipt"));
        }

        [Fact]
        public void ACancelledTransactionPrintsEmptyReceiptsAndLeavesCardAndRecordsAlone()
        {
            SignIn();
            NewTransaction();
            Key("07084700047", "\r");
            // F1 during a sale asks to cancel; the receipt answers and the card removal are set up
            // before the F1 that confirms.
            Press(Keys.F1);
            Assert.Contains("Cancel Transaction?", Texts(stack.Current));
            Answer("Print Receipt", "y");
            Answer("Print Receipt", "y");
            EnterAndRemoveCard();
            Press(Keys.F1);
            Assert.IsType<MainView>(stack.Current);
            // All three balances keep their starting values, 4.00 GAL, 8.00 $ and 36.00 OZ, and
            // nothing is stored.
            Assert.Equal("020101000400" + "190000000800" + "050100003600", Benefits());
            Assert.Empty(Transactions());
            Assert.Contains("*****BALANCE              0.00", Receipt("Cashier Receipt"));
        }

        [Fact]
        public void ACancelledPinIsTheLastErrorAndEscapeLeavesForTheMainMenu()
        {
            SignIn();
            TerminalData.Insert();
            // Escape (\x1b) at the PIN prompt cancels it, yet a transaction with ICC 810100 is
            // still stored.
            Answer("PIN", "\x1b");
            EnterAndRemoveCard();
            Press(Keys.F1);
            Assert.Same(view, stack.Current);
            Assert.Equal("810100", Transactions().Single().ICC);
            // The first F2 shows the last error, and the second F2 hides it again.
            Press(Keys.F2);
            Assert.Contains("PIN entry cancelled", Texts(view));
            Press(Keys.F2);
            Assert.DoesNotContain("PIN entry cancelled", Texts(view));

            // Escape from the sale screen goes back to the menu and signs the cashier out.
            Press(Keys.Escape);
            Assert.IsType<MainMenuView>(stack.Current);
            Assert.Null(RootWorkItem.Services.Get<SecurityService>().Cashier);
        }

        [Fact]
        public void AScreenWhoseCardSessionFailedShowsNeitherF1NorF2()
        {
            TerminalData.Seed();
            // Without sam.xml in slot 1 of the reader folder, the screen's presenter is not
            // initialized and both keys stay hidden.
            File.Delete(Path.Combine(TerminalData.Reader, "slot1", "sam.xml"));
            stack = Run();
            view = new MainView();
            view.Initialize();
            view.ShowOnStack();
            Assert.False(view.Presenter.Initialized);
            Assert.False(view.Controls.Find("F1_New_Trx", true).Single().Visible);
            Assert.False(view.Controls.Find("F2_LError", true).Single().Visible);
        }

        [Fact]
        public void AnIdleRedemptionScreenClosesAfterTheTimeout()
        {
            // With a 1000 ms timeout, the loop waits up to 60 × 50 ms for the screen to close on
            // its own.
            SignIn(preferences: p => p.Timeout = 1000);
            for (int i = 0; i < 60 && !(stack.Current is MainMenuView); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.IsType<MainMenuView>(stack.Current);
            Assert.Null(RootWorkItem.Services.Get<SecurityService>().Cashier);
        }

        [Fact]
        public void AHotListedCardIsBlockedAndThreeWrongPinsLockTheCardBothRecordedAsAttempts()
        {
            SignIn();
            // A hot card list for BIN 610001 naming this card's PAN, put in the HCL folder under
            // the data path.
            string hotCards = Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystemHelper.DataPath, "HCL")).FullName, "610001.xml");
            File.WriteAllText(hotCards, "<HotCardList><Card PAN=\"6100010000012349\" EffectiveDate=\"20230101\" MRC=\"3000\"/></HotCardList>");
            TerminalData.Insert();
            EnterAndRemoveCard();
            Press(Keys.F1);
            // After the blocked card is taken out, bytes 3 and 4 of record 1 of file 1208 must
            // read 0255.
            Assert.Equal("0255", CardTests.Hex(CardTests.CardData(TerminalData.Removed, "1208", 1).Skip(3).Take(2)));

            File.Delete(hotCards);
            TerminalData.Insert();
            // Three wrong PINs in a row, after which the PIN code's Left attribute reads 0.
            foreach (string pin in new[] { "1111", "2222", "3333" })
                Answer("PIN", pin + "\r");
            EnterAndRemoveCard();
            Press(Keys.F1);
            Assert.Same(view, stack.Current);
            Assert.Equal("0", (string)CardTests.CardElement(TerminalData.Removed, "Code", "Number", "0").Attribute("Left"));
            // The block and the lock are both stored as transactions, with ICC 810113 and then
            // 810112.
            Assert.Equal(new[] { "810113", "810112" }, Transactions().Select(t => t.ICC));
        }

        [Fact]
        public void ACardRemovedDuringTheSaleCancelsIt()
        {
            SignIn();
            NewTransaction();
            Key("07084700047", "\r");
            // The card is taken out in the middle of the sale. The next item keyed, milk by its
            // first 11 digits and with no quantity answer, ends the sale with empty receipts and
            // no debit.
            TerminalData.Remove();
            EnterItem(TerminalData.Milk.Substring(0, 11), null);
            Answer("Print Receipt", "y");
            Answer("Print Receipt", "y");
            EnterAndRemoveCard();
            Press(Keys.Enter);
            Assert.IsType<MainView>(stack.Current);
            Assert.Contains("TOTAL NUMBER OF ITEMS SOLD: 0", Receipt("Cashier Receipt"));
            Assert.Equal("020101000400", Benefits().Substring(0, 12));
            Assert.Empty(Transactions());
        }

        [Fact]
        public void TrainingModeSellsOnATrainingCardWithoutDebitingOrRecordingIt()
        {
            SignIn("Training");
            NewTransaction();
            Key("07084700047", "\r");
            Confirm();
            // The card keeps 36.00 OZ of cereal and no transaction file is written, yet the ending
            // balance receipt shows 24.00 OZ and the printout starts with the training banner.
            Assert.Equal("050100003600", Benefits().Substring(24));
            Assert.False(File.Exists(FileSystemHelper.GetTransactionFileName(false)));
            Assert.Contains("  Trace #: 120", Receipt("Cashier Receipt"));
            Assert.StartsWith("** TRAINING **", File.ReadAllText(Printer));
            Assert.Contains(" 24.00 OZ     BREAKFAST CEREAL", Receipt("WIC Ending Balance"));
        }
    }

    /// <summary>
    /// The basket's rules on its own.
    /// </summary>
    public class FoodBasketTests
    {
        private static FoodBasket Basket()
        {
            // Milk 02/101 with 4 units and cash value 19/000 with 8.00.
            return new FoodBasket(new List<WICItemStructure> { new WICItemStructure("02", "101", 4), new WICItemStructure("19", "000", 8) }, 0, true);
        }

        private static AddItemResult Add(FoodBasket basket, string category, string subcategory, decimal benefit, int quantity, decimal price, bool allowSplit = false)
        {
            // All values except category, subcategory, benefit, quantity, price and allowSplit are
            // fixed.
            return basket.TryAdd(1, 12, "APL", "STORE", category, "C", subcategory, "S", "B", benefit, quantity, 1, price, false, allowSplit);
        }

        [Fact]
        public void TheBasketRefusesWhatTheBalanceDoesNotCover()
        {
            FoodBasket basket = Basket();
            // Five units of milk exceed the 4 left, category 05 has no benefit at all, four units
            // fit exactly, and then one more finds nothing left; only the accepted item is kept.
            Assert.Equal(AddItemResultCode.BalanceExeeded, Add(basket, "02", "101", 1, 5, 3.49m).Code);
            Assert.Equal(AddItemResultCode.NoBalanceAvailable, Add(basket, "05", "100", 12, 1, 4.29m).Code);
            Assert.Equal(AddItemResultCode.Added, Add(basket, "02", "101", 1, 4, 3.49m).Code);
            Assert.Equal(AddItemResultCode.NoBalanceAvailable, Add(basket, "02", "101", 1, 1, 3.49m).Code);
            Assert.Single(basket.TransactionItems);
        }

        [Fact]
        public void ACashValueItemBeyondTheDollarsNeedsASplitThenPaysTheRestWithOtherTender()
        {
            FoodBasket basket = Basket();
            // Three items at 3.50 cost 10.50 against the 8.00 cash value; without allowSplit the
            // basket only reports the split and adds nothing.
            AddItemResult result = Add(basket, "19", "000", 3.5m, 3, 3.5m);
            Assert.Equal(AddItemResultCode.SplitTenderNeeded, result.Code);
            Assert.Equal("Benefits pay $7.98 of $10.50. Pay $2.52 with other tender?", result.Details);
            Assert.Empty(basket.TransactionItems);

            // With the split allowed, benefits pay 7.98 and other tender 2.52 (7.98 + 2.52 =
            // 10.50), leaving 0.02 of the 8.00 unused.
            Assert.Equal(AddItemResultCode.Added, Add(basket, "19", "000", 3.5m, 3, 3.5m, true).Code);
            Assert.Equal(new[] { "19000:7.98" }, basket.Utilization.Select(u => u.CategoryCode + u.SubCategoryCode + ":" + u.Units));
            Assert.Equal(2.52m, basket.SplittedAmount);
            Assert.Equal(7.98m, basket.TransactionAmount);
            Assert.Equal(0.02m, basket.RemainingItems.Last().Units);
        }

        [Fact]
        public void VoidingPartOfAQuantityLeavesTheRestClaimed()
        {
            FoodBasket basket = Basket();
            Add(basket, "02", "101", 1, 3, 3.49m);
            Add(basket, "19", "000", 2, 1, 2);
            // Voiding 2 of the 3 milk units leaves 1 claimed, so 3 of 4 milk units and 6 of 8 cash
            // units remain; the amount is 3.49 + 2.00 = 5.49.
            basket.VoidItem(0, 2);
            Assert.Equal(new[] { "02101:1", "19000:2" }, basket.Utilization.Select(u => u.CategoryCode + u.SubCategoryCode + ":" + u.Units));
            Assert.Equal(new[] { 3m, 6m }, basket.RemainingItems.Select(i => i.Units));
            Assert.Equal(new[] { 1, 1 }, basket.ClaimFileLines.Select(l => l.PurchaseQuantity));
            Assert.Equal(5.49m, basket.TransactionAmount);
            // Voiding the single cash-value item removes its utilization entry.
            basket.VoidItem(1, 1);
            Assert.Single(basket.Utilization);
        }
    }
}
