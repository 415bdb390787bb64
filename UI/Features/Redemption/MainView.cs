/*
 * Hosts the redemption screen. On first activation it places three shared smart parts into its
 * workspaces, and it hands key commands to a Presenter that it creates in Initialize. The
 * Presenter calls back through the IPOSView methods and the internal transaction methods, which
 * push a shared TransactionView onto the stack and pass item changes to it. LockUntilEnter blocks
 * its caller in a message-pumping loop while keepOnRunning is set; OnKeyPressed clears that flag
 * on Enter, and the Esc and F1 handlers do nothing while it is set. Close removes the smart parts,
 * disposes the Presenter and returns to the main menu.
 */
using System;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Features.MessageBox;
using UI.Features.POS;
using UI.Features.SmartParts;
using UI.Infrastructure;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using OpenNETCF.IoC.UI;
using log4net;
using System.Security.Cryptography;
using UI.Services;
using UI.Helpers;
using System.Threading;
using System.Collections.Generic;
using UI.Features.Redemption.FoodBasket;
using UI.Services.TerminalTime;
using SyncLib;
using UI.Features.Settings;
using UI.Services.ReceiptConfirmation;

namespace UI.Features.Redemption
{
    /// <seealso cref="UI.Infrastructure.GUI.NavigableViewBase" />
    /// <seealso cref="UI.Features.POS.IPOSView" />
    public partial class MainView : NavigableViewBase, IPOSView
    {
        /// <summary>
        /// Set by LockUntilEnter and cleared only by an Enter key in OnKeyPressed; while it is
        /// true, key presses are consumed and Esc and F1 do nothing.
        /// </summary>
        bool keepOnRunning = false;
        NavigationKey newTransactionOption;
        NavigationKey lastErrorOption;
        NavigationKey closeOption;
        /// <summary>
        /// Guards the one-time placement of the smart parts; Close resets it so the parts are
        /// cleared and shown again on the next activation.
        /// </summary>
        bool _activated = false;
        /// <summary>
        /// Filled by StartTransaction; AddItem, VoidItem and RefreshTransactionLines use it, so
        /// they must only be called after StartTransaction.
        /// </summary>
        TransactionView transactionView;
        public MainView()
        {
            InitializeComponent();
            // Assigns workspace2, the strip that OnActivated fills with the terminal mode smart
            // part, as the terminal mode workspace.
            this.TerminalModeWorkspace = this.workspace2;
            closeOption = NavigationKey.EscClose;
            newTransactionOption = NavigationKey.NewTransaction;
            lastErrorOption = NavigationKey.F2LastError;
            // The three keys are kept in fields so that Initialize, OnActivated and LockUntilEnter
            // can enable and disable them later.
            SetNavigationKeys(closeOption, newTransactionOption, lastErrorOption);
        }

        #region Event Handlers

        public void OnESC_Close()
        {
            if (keepOnRunning) return;//Nothing happen, presenter is running
            Exit();


        }

        public void OnF1_New_Trx()
        {
            if (keepOnRunning) return;
            this.Presenter.StartInteraction();
        }

        public void OnF2_LError()
        {
            SmartPartCashierLed ledPanel = (SmartPartCashierLed)RootWorkItem.SmartParts[ViewNames.CashierLed];
            // Works as a toggle: the first press, or a press while the panel shows something else,
            // puts the presenter's last error on the cashier panel; a second press while that
            // error is shown clears the panel.
            if (string.IsNullOrEmpty(ledPanel.Message) || !ledPanel.Message.Equals(Presenter.LastErrorMessage))
            {
                ledPanel.Message = Presenter.LastErrorMessage;
            }
            else
            {
                ledPanel.Clear();
            }

        }

        /// <summary>
        /// This is called every time this view gets the current view 
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            // The smart parts are shared items from RootWorkItem; they are cleared and shown only
            // on the first activation after construction or Close, so later activations keep their
            // content.
            if (!_activated)
            {
                ISmartPart ledPanel = RootWorkItem.SmartParts[ViewNames.ParticipantLed];
                ((SmartPartParticipantLed)ledPanel).Clear();
                this.workspace1.Show(ledPanel);
                ledPanel = RootWorkItem.SmartParts[ViewNames.CashierLed];
                ((SmartPartCashierLed)ledPanel).Clear();
                this.workspace3.Show(ledPanel);
                ledPanel = RootWorkItem.SmartParts[ViewNames.TerminalMode];
                this.workspace2.Show(ledPanel);
                _activated = true;
            }
            // A presenter that did not initialize keeps F1 and F2 off, as Initialize left them.
            newTransactionOption.Enabled = lastErrorOption.Enabled = Presenter == null || Presenter.Initialized;
            // Refreshes the shared form container so that the workspace changes are redrawn.
            RootWorkItem.Items.Get<FormContainer>(ViewNames.FormContainer).Refresh();
            
           
        }

        protected override bool OnKeyPressed(KeyEventArgs e)
        {
            // The base result is ignored; while locked, returning true consumes every key, and
            // only Enter ends the lock.
            base.OnKeyPressed(e);
            if (keepOnRunning)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    keepOnRunning = false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }


        #endregion

        private void Exit()
        {
            Presenter.OnExitRequested();            
        }
        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <value>
        /// The presenter. 
        /// </value>
        /// <SmartClassVersion>1.1</SmartClassVersion>
        public Presenter Presenter { get; set; }
        #region IPOSView

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <seealso cref="UI.Features.POS.IPOSView.Initialize" />
        /// <SmartClassVersion>1.1</SmartClassVersion>
        public void Initialize()
        {
            // A new Presenter is created on each Initialize; Close disposes it.
            Presenter = new Presenter();
            Presenter.Initialize(this);
            // If the presenter failed to initialize, only the Esc key stays enabled.
            if (!Presenter.Initialized)
            {
                newTransactionOption.Enabled = false;
                lastErrorOption.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the view on stack.
        /// </summary>
        /// <seealso cref="UI.Features.POS.IPOSView.ShowOnStack" />
        /// <SmartClassVersion>1.1</SmartClassVersion>
        public void ShowOnStack()
        {
            Stack.Push(this);
        }
        public void LockUntilEnter()
        {

            // The flag is set before the loop; OnKeyPressed, reached through Application.DoEvents,
            // clears it when Enter arrives.
            keepOnRunning = true;
            closeOption.Enabled = false;
            newTransactionOption.Enabled = false;
            lastErrorOption.Enabled = false;
            // The caller stays blocked here while DoEvents keeps the UI responsive; the flag is
            // checked about every half second.
            while (keepOnRunning)
            {
                Application.DoEvents();
                Thread.Sleep(500);
            }
            // All three keys are enabled again once Enter has ended the lock.
            closeOption.Enabled = true;
            newTransactionOption.Enabled = true;
            lastErrorOption.Enabled = true;

        }
        /// <summary>
        /// Closes the view.
        /// </summary>
        /// <seealso cref="UI.Features.POS.IPOSView.Close" />
        /// <SmartClassVersion>1.1</SmartClassVersion>
        public void Close()
        {
            ISmartPart ledPanel = RootWorkItem.SmartParts[ViewNames.ParticipantLed];
            this.workspace1.Close(ledPanel);
            ledPanel = RootWorkItem.SmartParts[ViewNames.CashierLed];
            this.workspace3.Close(ledPanel);
            ledPanel = RootWorkItem.SmartParts[ViewNames.TerminalMode];
            this.workspace2.Close(ledPanel);
            // Resetting this makes the next OnActivated clear and show the smart parts again.
            _activated = false;
            Presenter.Dispose();
            // The main menu view is then pushed onto the navigation stack.
            Stack.Push<MainMenuView>();
            

        }

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <seealso cref="UI.Features.POS.IPOSView.ShowMessage" />
        /// <SmartClassVersion>1.1</SmartClassVersion>
        public void ShowMessage(string title, string message)
        {
            NotificationView.ShowInfo(title, message);
        }
        public void ShowWarning(string title, string message)
        {
            NotificationView.ShowWarn(title, message);
        }
        public void ShowErrorMessage(string message, Exception exception)
        {
            MessageForm.ShowSystemError(message, exception);
        }

        internal void StartTransaction()
        {
            // GetOrCreate hands back a shared TransactionView, so it is bound to the current
            // presenter and cleared before each transaction.
            transactionView = RootWorkItem.Services.GetOrCreate<TransactionView>();
            transactionView.SetPresenter(Presenter);
            transactionView.Clear();
            this.Stack.Push(transactionView);
        }

        /// <summary>
        /// Forwards to the transaction view set up in StartTransaction.
        /// </summary>
        internal void AddItem(string description, decimal price, int quantity, decimal splittedAmount)
        {
            transactionView.AddItem(description, price, quantity, splittedAmount);
        }
        
        internal void VoidItem(CustomControls.TransactionLineViewModel item, int quantity)
        {
            transactionView.VoidItem(item, quantity);
        }

        internal void RefreshTransactionLines(IEnumerable<TransactionItem> lines)
        {
            this.transactionView.RefreshView(lines);
        }

        #endregion
    }

}
