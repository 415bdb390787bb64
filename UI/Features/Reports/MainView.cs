/*
 * Shows the reports menu, reads a cashier number from a text box capped at 10 characters, and
 * prints either that cashier's transactions or the terminal settings. The container supplies the
 * repository, which gives both the cashier report's data and the current terminal settings. Each
 * key handler hands its printing work to Print, so an exception becomes a system-error message
 * instead of leaving the handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using OpenNETCF.IoC;
using UI.Features.MessageBox;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Services;

namespace UI.Features.Reports
{
    /// <summary>
    /// The reports menu: a cashier number and Enter print that cashier's transactions report, F1
    /// prints the terminal settings report.
    /// </summary>
    public class MainView : NavigableViewBase
    {
        private readonly RepositoryService repository;
        private readonly SmartTextBox cashierTextBox = new SmartTextBox { Name = "cashierTextBox", Location = new Point(110, 100), Size = new Size(110, 24), MaxLength = 10 };

        [InjectionConstructor]
        public MainView([ServiceDependency] RepositoryService repository)
        {
            this.repository = repository;
            Label titleLabel = new Label { Text = "Reports", Location = new Point(0, 60), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            Controls.Add(titleLabel);
            Controls.Add(new Label { Text = "Cashier #:", Location = new Point(10, 103), Size = new Size(95, 20) });
            Controls.Add(new Label { Text = "[ENT] Cashier transactions\n[F1] Terminal settings", Location = new Point(10, 140), Size = new Size(220, 40) });
            Controls.Add(cashierTextBox);
            SetNavigationKeys(NavigationKey.EscBack, NavigationKey.EntOK, NavigationKey.F1Print);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Focusing the box on each activation lets the cashier type digits at once, without
            // selecting the field first.
            cashierTextBox.Focus();
        }

        public void OnESC_Back()
        {
            CloseView();
        }

        public void OnENT_OK()
        {
            // The delegate reads the box text only when Print runs it, and the text goes to the
            // printer unchecked, so an empty box is passed on as is.
            Print(delegate { new ReceiptPrinter().PrintCashierTransactions(cashierTextBox.Text, repository, repository.CurrentTerminalSettings); });
        }

        public void OnF1_Print()
        {
            // A new printer object is created on each press, and its method is passed as the
            // action.
            Print(new ReceiptPrinter().PrintTerminalSettings);
        }

        /// <summary>
        /// A printing error is shown to the cashier.
        /// </summary>
        private static void Print(Action print)
        {
            try
            {
                print();
            }
            catch (Exception ex)
            {
                // Any exception is caught and its message shown, and the menu stays on screen for
                // another try.
                MessageForm.ShowSystemError(ex.Message, ex);
            }
        }
    }
}
