using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using OpenNETCF.IoC;
using UI.Features.MessageBox;
using UI.Features.POS;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Model;
using UI.Services;
using UI.Services.TerminalTime;

namespace UI.Features
{
    /// <summary>
    /// Cashier sign-in before a redemption or a balance inquiry: the cashier number, Enter, the
    /// password, Enter. A cashier of the synchronized list is signed in once the terminal's clock
    /// is confirmed, and the screen of the mode opens in place of this one.
    /// </summary>
    public class CashierLogin : NavigableViewBase
    {
        public enum Mode { Redemption, Balance }

        private readonly RepositoryService repository;
        private readonly SecurityService securityService;
        private readonly TerminalDateTimeService terminalDateTimeService;
        private readonly SmartTextBox cashierTextBox = new SmartTextBox { Name = "cashierTextBox", Location = new Point(110, 100), Size = new Size(110, 24), MaxLength = 10 };
        private readonly SmartTextBox passwordTextBox = new SmartTextBox { Name = "passwordTextBox", Location = new Point(110, 140), Size = new Size(110, 24), MaxLength = 10, PasswordChar = '*' };

        /// <summary>
        /// Where the cashier goes once signed in; set after the push.
        /// </summary>
        public Mode ToMode { get; set; }

        [InjectionConstructor]
        public CashierLogin([ServiceDependency] RepositoryService repository, [ServiceDependency] SecurityService securityService,
            [ServiceDependency] TerminalDateTimeService terminalDateTimeService)
        {
            this.repository = repository;
            this.securityService = securityService;
            this.terminalDateTimeService = terminalDateTimeService;
            Label title = new Label { Text = "Cashier Login", Location = new Point(0, 60), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            title.Font = new Font(title.Font, FontStyle.Bold);
            Controls.Add(title);
            Controls.Add(new Label { Text = "Cashier #:", Location = new Point(10, 103), Size = new Size(95, 20) });
            Controls.Add(new Label { Text = "Password:", Location = new Point(10, 143), Size = new Size(95, 20) });
            Controls.Add(cashierTextBox);
            Controls.Add(passwordTextBox);
            SetNavigationKeys(NavigationKey.EscBack, NavigationKey.EntOK);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            cashierTextBox.Focus();
        }

        public void OnESC_Back()
        {
            CloseView();
        }

        public void OnENT_OK()
        {
            if (ActiveControl == cashierTextBox)
            {
                ActiveControl = passwordTextBox;
                return;
            }

            Cashier cashier = repository.SearchCashier(new Cashier { CashierNumber = cashierTextBox.Text, Password = passwordTextBox.Text });
            passwordTextBox.Text = "";
            if (cashier == null || cashier.IsEmpty)
            {
                ActiveControl = cashierTextBox;
                NotificationView.ShowError("Cashier Login", "Invalid cashier or password");
                return;
            }
            if (!terminalDateTimeService.ValidateTerminalDate())
                return;

            securityService.Cashier = cashier;
            CloseView();
            if (ToMode == Mode.Redemption)
                Open(new Redemption.MainView());
            else
                Open(RootWorkItem.SmartParts.AddNew<BalanceInquiry.MainView>(ViewNames.BalanceInquiry));
        }

        /// <summary>
        /// The screen goes on the stack before its card session starts, so a session that fails
        /// leaves its new-transaction key hidden.
        /// </summary>
        private static void Open(IPOSView view)
        {
            view.ShowOnStack();
            view.Initialize();
        }
    }
}
