using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Features.MessageBox;
using UI.Features.POS;
using UI.Features.SmartParts;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;

namespace UI.Features.BalanceInquiry
{
    /// <summary>
    /// The balance inquiry screen: F1 reads the participant's card after its PIN and shows the
    /// balance; F1 then prints it as the WIC receipt and releases the card. F2 shows the last
    /// error, ESC releases the card and leaves.
    /// </summary>
    public class MainView : NavigableViewBase, IPOSView
    {
        /// <summary>
        /// True while LockUntilEnter is looping: every key is consumed until Enter clears it.
        /// </summary>
        bool keepOnRunning = false;
        bool _activated = false;
        NavigationKey closeOption = NavigationKey.EscClose;
        NavigationKey newTransactionOption = NavigationKey.NewTransaction;
        NavigationKey printReceiptOption = NavigationKey.PrintReceipt;
        NavigationKey lastErrorOption = NavigationKey.F2LastError;
        Workspace terminalModeWorkspace = new Workspace { Location = new Point(0, 66), Size = new Size(240, 18) };
        Workspace participantWorkspace = new Workspace { Location = new Point(0, 89), Size = new Size(240, 57) };
        Workspace cashierWorkspace = new Workspace { Location = new Point(0, 152), Size = new Size(240, 139) };

        public MainView()
        {
            Label titleLabel = new Label { Text = "Balance Inquiry", Location = new Point(0, 40), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            Controls.Add(titleLabel);
            Controls.Add(terminalModeWorkspace);
            Controls.Add(participantWorkspace);
            Controls.Add(cashierWorkspace);
            TerminalModeWorkspace = terminalModeWorkspace;
            SetNavigationKeys(closeOption, newTransactionOption, printReceiptOption, lastErrorOption);
            printReceiptOption.Enabled = false;
        }

        public Presenter Presenter { get; private set; }

        public void OnESC_Close()
        {
            Presenter.CloseInteraction();
            Presenter.OnExitRequested();
        }

        public void OnF1_New_Trx()
        {
            if (Presenter.StartInteraction())
                ShowReceiptKey(true);
        }

        public void OnF1_WIC_Receipt()
        {
            Presenter.PrintReceipt();
            Presenter.CloseInteraction();
            ShowReceiptKey(false);
        }

        /// <summary>
        /// F2 toggles the cashier LED between the last error and nothing.
        /// </summary>
        public void OnF2_LError()
        {
            SmartPartCashierLed ledPanel = (SmartPartCashierLed)RootWorkItem.SmartParts[ViewNames.CashierLed];
            if (string.IsNullOrEmpty(ledPanel.Message) || !ledPanel.Message.Equals(Presenter.LastErrorMessage))
                ledPanel.Message = Presenter.LastErrorMessage;
            else
                ledPanel.Clear();
        }

        /// <summary>
        /// The two F1 keys show one at a time: the receipt key once the balance is read.
        /// </summary>
        private void ShowReceiptKey(bool show)
        {
            printReceiptOption.Enabled = show;
            newTransactionOption.Enabled = !show;
        }

        public override void OnActivated()
        {
            base.OnActivated();
            if (!_activated)
            {
                SmartPartParticipantLed participantLed = RootWorkItem.SmartParts.Get<SmartPartParticipantLed>(ViewNames.ParticipantLed);
                participantLed.Clear();
                participantWorkspace.Show(participantLed);
                SmartPartCashierLed cashierLed = RootWorkItem.SmartParts.Get<SmartPartCashierLed>(ViewNames.CashierLed);
                cashierLed.Clear();
                cashierWorkspace.Show(cashierLed);
                _activated = true;
            }
            RootWorkItem.Items.Get<FormContainer>(ViewNames.FormContainer).Refresh();
        }

        /// <summary>
        /// Both F1 keys are bound to F1: the one shown acts. While locked, only Enter counts.
        /// </summary>
        protected override bool OnKeyPressed(KeyEventArgs e)
        {
            if (keepOnRunning)
            {
                keepOnRunning = e.KeyCode != Keys.Enter;
                return true;
            }
            if (e.KeyCode != Keys.F1)
                return false;
            if (printReceiptOption.Enabled)
                OnF1_WIC_Receipt();
            else if (newTransactionOption.Enabled)
                OnF1_New_Trx();
            return true;
        }

        #region IPOSView

        /// <summary>
        /// A presenter whose card session does not start leaves F1 and F2 hidden.
        /// </summary>
        public void Initialize()
        {
            Presenter = new Presenter();
            Presenter.Initialize(this);
            newTransactionOption.Enabled = lastErrorOption.Enabled = Presenter.Initialized;
        }

        public void ShowOnStack()
        {
            Stack.Push(this);
        }

        /// <summary>
        /// Blocks the caller until Enter is pressed, pumping messages so the keys still arrive.
        /// </summary>
        public void LockUntilEnter()
        {
            keepOnRunning = true;
            closeOption.Enabled = false;
            while (keepOnRunning)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            closeOption.Enabled = true;
        }

        /// <summary>
        /// The panels leave their workspaces, the presenter is disposed and the main menu shows
        /// again.
        /// </summary>
        public void Close()
        {
            participantWorkspace.Close(RootWorkItem.SmartParts[ViewNames.ParticipantLed]);
            cashierWorkspace.Close(RootWorkItem.SmartParts[ViewNames.CashierLed]);
            _activated = false;
            Presenter.Dispose();
            CloseView();
        }

        public void ShowMessage(string title, string message)
        {
            NotificationView.ShowInfo(title, message);
        }

        public void ShowErrorMessage(string message, Exception exception)
        {
            MessageForm.ShowSystemError(message, exception);
        }

        #endregion
    }
}
