/*
 * Drives the program end to end through ProgramDriver. Each test starts the main menu, presses
 * keys, types into the container, puts the card file in the reader folder with
 * TerminalData.Insert, and then checks the screen, the presenter's messages, printer.txt and the
 * card file. The constructor empties the printer file and reseeds the terminal data, so each test
 * starts from the same state. Dispose needs stack to be set, which each test does through Run.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpenNETCF.IoC;
using RentaRa.WSPI;
using UI.Features;
using UI.Features.BalanceInquiry;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Balance inquiry (key 2) and reports (key 4) from the main menu, against the simulated card
    /// and the printer stand-in, on the terminal data of TerminalData.
    /// </summary>
    public class BalanceTests : ProgramDriver
    {
        private static readonly string Printer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.txt");
        private FormStack stack;

        public BalanceTests()
        {
            // Deleting it first means the receipt and report assertions see only this test's
            // output.
            File.Delete(Printer);
            TerminalData.Seed();
        }

        /// <summary>
        /// The balance presenter is disposed only when the balance screen is still current; the ESC
        /// case ends on MainMenuView, so there is nothing to dispose there.
        /// </summary>
        public override void Dispose()
        {
            MainView view = stack.Current as MainView;
            if (view != null)
                view.Presenter.Dispose();
            WICRegisterService.Instance.CloseSession();
            base.Dispose();
        }

        /// <summary>
        /// Single throws unless exactly one control matches the key at any depth, so a renamed or
        /// duplicated button fails the test.
        /// </summary>
        private bool Shows(string key)
        {
            return stack.Current.Controls.Find(key, true).Single().Visible;
        }

        [Fact]
        public void TheCardsBalanceIsReadAfterItsPinShownAndPrintedAndTheCardReleased()
        {
            stack = Run();
            Press(Keys.D2);
            Type(container, "1001\r42\r");
            MainView view = Assert.IsType<MainView>(stack.Current);
            // Before a card is read, F1 offers a new transaction, not a receipt.
            Assert.True(Shows("F1_New_Trx") && !Shows("F1_WIC_Receipt"));

            TerminalData.Insert();
            Answer("PIN", "1234\r");
            Press(Keys.F1);
            // The expected text is written with \r\n and converted to Environment.NewLine, so it
            // matches the view's text on any platform.
            Assert.Contains("WIC Benefit Balance\r\n4.00 GAL WHOLE MILK\r\n8.00 $ FRUITS AND VEGETABLES\r\n36.00 OZ BREAKFAST CEREAL".Replace("\r\n", Environment.NewLine), Texts(view).Single(t => t.StartsWith("WIC Benefit Balance")));
            Assert.True(Shows("F1_WIC_Receipt") && !Shows("F1_New_Trx"));

            EnterAndRemoveCard();
            Press(Keys.F1);
            string receipt = File.ReadAllText(Printer);
            Assert.Contains("CORNER MARKET", receipt);
            Assert.Contains("PAN: ************2349", receipt);
            // The description column takes 18 characters after a 14-character amount and unit
            // prefix, filling the printer's 32 columns. So "FRUITS AND VEGETABLES" breaks after
            // "VEGETAB", and "LES" continues on the next line, indented 14 spaces.
            Assert.Contains("  4.00 GAL    WHOLE MILK" + Environment.NewLine + "  8.00 $      FRUITS AND VEGETAB" + Environment.NewLine + "              LES" + Environment.NewLine + " 36.00 OZ     BREAKFAST CEREAL", receipt);
            Assert.Contains("MIDNIGHT on 12/31/2099", receipt);
            Assert.Contains("Cashier #: 1001" + Environment.NewLine + "  Lane Id: 12" + Environment.NewLine + "     CAID: M610", receipt);
            // EnterAndRemoveCard moves the card file out of the slot, so its absence shows that
            // the card was released.
            Assert.False(File.Exists(TerminalData.Card));
            Assert.True(Shows("F1_New_Trx") && !Shows("F1_WIC_Receipt"));

            // Read again, then ESC: the card is released before the screen closes.
            TerminalData.Insert();
            Answer("PIN", "1234\r");
            Press(Keys.F1);
            EnterAndRemoveCard();
            Press(Keys.Escape);
            Assert.IsType<MainMenuView>(stack.Current);
            Assert.False(File.Exists(TerminalData.Card));
            Assert.Null(RootWorkItem.Services.Get<SecurityService>().Cashier);
            // The printer file is unchanged, so leaving with ESC printed no second receipt.
            Assert.Equal(receipt, File.ReadAllText(Printer));
        }

        [Fact]
        public void ACardOfAnAuthorityTheTerminalDoesNotKnowIsReleasedAndTheNextCardIsRead()
        {
            string authorities = FileSystemHelper.GetWICAuthoritiesFileName(false);
            File.Delete(authorities);
            // Only BIN 610002 is known here, while the card's PAN 6100010000012349 starts with
            // 610001, so the lookup fails.
            new RepositoryService(new UserSettingsService()).AppendWICAuthority(new WICAuthority { BIN = "610002", MerchantID = "M610" });
            stack = Run();
            Press(Keys.D2);
            Type(container, "1001\r42\r");
            MainView view = Assert.IsType<MainView>(stack.Current);

            TerminalData.Insert();
            EnterAndRemoveCard();
            Press(Keys.F1);
            Assert.Equal("WIC Authority cannot be found. 6100010000012349", view.Presenter.LastErrorMessage);
            Assert.False(File.Exists(TerminalData.Card));
            Assert.True(Shows("F1_New_Trx") && !Shows("F1_WIC_Receipt"));

            File.Delete(authorities);
            // Replacing the authorities with the card's own BIN 610001 lets the next card be read
            // normally.
            new RepositoryService(new UserSettingsService()).AppendWICAuthority(new WICAuthority { BIN = "610001", MerchantID = "M610" });
            TerminalData.Insert();
            Answer("PIN", "1234\r");
            Press(Keys.F1);
            Assert.True(Shows("F1_WIC_Receipt"));
        }

        [Fact]
        public void ReportsPrintACashiersTransactionsAndTheTerminalSettings()
        {
            RepositoryService repository = new RepositoryService(new UserSettingsService());
            DateTime day = new DateTime(2024, 3, 5, 14, 7, 9);
            // Cashier 1001 gets 121 (12.07) and 123 (8.58, the next day), while 1002 gets 122. The
            // report for 1001 must therefore list two transactions totalling 12.07 + 8.58 = 20.65
            // and leave out 122.
            repository.AppendTransaction(new Transaction { CashierNumber = "1001", BIN = "610001", PAN = "6100010000012349", TransactionDate = day, TransactionAmount = 12.07m, TraceAuditNumber = 121, ICC = "8101008204" });
            repository.AppendTransaction(new Transaction { CashierNumber = "1002", BIN = "610001", PAN = "6100010000012349", TransactionDate = day, TransactionAmount = 3.49m, TraceAuditNumber = 122, ICC = "8101008204" });
            repository.AppendTransaction(new Transaction { CashierNumber = "1001", BIN = "610001", PAN = "6100010000012349", TransactionDate = day.AddDays(1), TransactionAmount = 8.58m, TraceAuditNumber = 123, ICC = "8101008204" });
            stack = Run();
            Press(Keys.D4);
            Assert.IsType<UI.Features.Reports.MainView>(stack.Current);

            Type(container, "1001\r");
            string[] report = File.ReadAllLines(Printer);
            Assert.Equal("Cashier#: 1001", report[6]);
            Assert.Equal(new[] { "Date: 03/05/2024", "         121 14:07:09 $  12.07" }, new[] { report[9], report[13] });
            Assert.Contains("         123 14:07:09 $  8.58", report);
            Assert.DoesNotContain(report, l => l.Contains(" 122 "));
            Assert.Equal(new[] { "# Transactions: 2", "Total Amount: $ 20.65" }, report.SkipWhile(l => !l.Contains("*** Total ***")).Skip(2).Take(2));

            File.Delete(Printer);
            Press(Keys.F1);
            report = File.ReadAllLines(Printer);
            // The label and the device ID are printed on separate lines, so the label line ends
            // after "SN: ".
            Assert.Equal(new[] { "Device SN: ", RENVIMEX.Core.GetDeviceID() }, report.Skip(3).Take(2));
            foreach (string line in new[] { "Store Name: CORNER MARKET", "Lane #: 12", "WIC Mode: Normal", "Next Trx #: 001" })
                Assert.Contains(line, report);

            Press(Keys.Escape);
            Assert.IsType<MainMenuView>(stack.Current);
        }
    }
}
