/*
 * Hosts a transaction list control inside a navigable view and turns the four navigation keys set
 * up at construction into calls on a Presenter. That Presenter must be supplied through
 * SetPresenter before any key handler runs. The presenter sends data back through Clear, AddItem,
 * VoidItem and RefreshView, which only forward to the embedded control. Cancelling goes through a
 * question dialog whose answer comes back in OnDialogClosed, and a terminal display change backs
 * the view out while it is visible.
 */
using System.Drawing;
using System.Linq;
using CustomControls;
using OpenNETCF.IoC;
using UI.Events;
using UI.Features.MessageBox;
using UI.Features.POS;
using UI.Infrastructure;
using UI.Infrastructure.GUI;
using UI.Services.TransactionConfirmation;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using UI.Features.Redemption.FoodBasket;

namespace UI.Features.Redemption
{
    public class TransactionView : NavigableViewBase
    {
        private System.ComponentModel.IContainer components = null;

        private CustomControls.TransactionView transactionView1;

        /// <summary>
        /// Designer components are released only when disposing and only if the container was
        /// created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.transactionView1 = new CustomControls.TransactionView();
            this.SuspendLayout();
            // 
            // transactionView1
            // 
            this.transactionView1.BackColor = System.Drawing.Color.White;
            this.transactionView1.Location = new System.Drawing.Point(0, 40);
            this.transactionView1.Name = "transactionView1";
            this.transactionView1.Size = new System.Drawing.Size(240, 282);
            this.transactionView1.TabIndex = 1;
            // 
            // TransactionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.transactionView1);
            this.Name = "TransactionView";
            this.Size = new System.Drawing.Size(240, 355);
            this.Controls.SetChildIndex(this.transactionView1, 0);
            this.ResumeLayout(false);
        }

        private Presenter Presenter { get; set; }

        ConfirmTransactionService confirmService;
        [InjectionConstructor]
        public TransactionView([ServiceDependency] ConfirmTransactionService confirmService)
        {
            InitializeComponent();

            this.confirmService = confirmService;

            SetNavigationKeys(NavigationKey.CancelTransaction,
                              NavigationKey.ConfirmTransaction,
                              NavigationKey.SelectItem,
                              NavigationKey.VoidItem
                             );
            EventPublisher.Register<TerminalDisplayChangedEvent>(OnTerminalDisplayChanged);

            
        }

        public void SetPresenter(Presenter presenter)
        {
            this.Presenter = presenter;
        }

        public override void OnDialogClosed(object tag, bool result)
        {
            // The "Cancel" tag matches the one OnF1_Cnl passes to the question dialog, and other
            // tags are ignored. A confirmed answer backs out two levels and then cancels; a
            // declined one backs out one level only.
            if ("Cancel".Equals(tag))
            {
                if (result)
                {
                    Stack.Back();
                    Stack.Back();
                    Presenter.CancelTransaction();
                }
                else
                {
                    Stack.Back();
                }
            }
        }

        public void OnF3_Void()
        {
            var item = transactionView1.SelectedItem;
            // Nothing happens when no line is selected or the selected line is already voided, so
            // a line cannot be voided twice from here.
            if (item != null && !item.Voided)
            {
                Presenter.VoidItem(item);
            }
        }

        public void OnF1_Cnl()
        {
            MessageBoxView.ShowDialog(MessageBoxView.MessageIcon.Question, this, "Cancel", "Cancel Transaction", "Cancel Transaction?");
        }

        public void OnF2_Cnf()
        {
            // With no items, only a notice is shown. Otherwise acceptance is asked only if the
            // pre-confirm actions return true, and the view backs out before the presenter
            // confirms.
            if (!Presenter.ItemsToSell)
            {
                NotificationView.ShowInfo("Confirm Transaction", "No items selected.");
            }
            else if (Presenter.DoPreConfirmActions() && Presenter.GetTransactionAcceptance())
            {
                Stack.Back();
                Presenter.ConfirmTransaction();
            }
        }

        public void OnENT_Item()
        {
            Presenter.AddItemManually();
        }

        public override void OnActivated()
        {
            base.OnActivated();
        }

        public void Clear()
        {
            transactionView1.Clear();
        }

        internal void AddItem(string description, decimal price, int quantity, decimal splittedAmount)
        {
            transactionView1.AddItem(description, price, quantity, splittedAmount);
        }

        internal void VoidItem(CustomControls.TransactionLineViewModel item, int quantity)
        {
            transactionView1.VoidItem(item, quantity);
        }

        internal void RefreshView(IEnumerable<TransactionItem> lines)
        {
            // The list is rebuilt from scratch: every line is added first, and voids are applied
            // in a second pass because VoidItem needs the control's own line object. For example,
            // lines with VoidMultiplier 0 and 2 give two added lines and a void of quantity 2 on
            // the line whose Index is 1. First throws if no displayed line has that Index.
            transactionView1.Clear();
            foreach (var tl in lines)
            {
                transactionView1.AddItem(tl.StoreItemDescription, tl.ItemPrice, tl.Multiplier, tl.SplittedAmount);
            }

            for (var i = 0; i < lines.Count(); i++)
            {
                if (lines.ElementAt(i).VoidMultiplier > 0)
                {
                    transactionView1.VoidItem(transactionView1.Lines.First(tl => tl.Index == i), lines.ElementAt(i).VoidMultiplier);
                }
            }
        }

        private void OnTerminalDisplayChanged(TerminalDisplayChangedEvent evnt)
        {
            // A hidden view ignores the event and stays where it is on the stack.
            if (Visible)
            {
                Stack.Back();
            }
        }
    }
}
