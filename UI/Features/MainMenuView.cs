/*
 * The main menu, with four entries: redemption, balance inquiry, synchronization and reports. They
 * are reached by keys 1 to 4 or by double-tapping their pictures, while Escape asks to exit and F1
 * opens settings. Each entry pushes another view onto the navigation Stack. Redemption, balance
 * and reports first require stored terminal settings and a false ControlSettings.Upgraded, and
 * otherwise show a synchronization notice. On activation the view checks the last synchronization
 * time and, once per instance, warns when it is over 24 hours old. The exit question's answer
 * comes back through OnDialogClosed under the tag ExitQuestion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Services;
using UI.Features.MessageBox;

namespace UI.Features
{
  public partial class MainMenuView : NavigableViewBase
  {
    private RepositoryService repository;
    private UserSettingsService userSettings;
    /// <summary>
    /// Read from the stored settings at each activation. It is null when there are no terminal
    /// settings or no sync has happened yet, and then no stale-sync warning is shown.
    /// </summary>
    private Nullable<DateTime> _lastSyncdate = null;
    /// <summary>
    /// Set once the stale-sync warning has been shown, so later activations of this instance skip
    /// the check.
    /// </summary>
    private Boolean _syncnoti;

    [InjectionConstructor]
    public MainMenuView( [ServiceDependency]RepositoryService repository,
                             [ServiceDependency]UserSettingsService userSettings)
    {
      InitializeComponent();
      this.repository = repository;
      this.userSettings = userSettings;

      // --------------------------
      // Key mapping.

      // RED KEY/ESC:
      // - Exit this program
      // PURP KEY/F1:
      // - Settings/Programming mode
      SetNavigationKeys(new NavigationKey[] {
        NavigationKey.EscClose,
        NavigationKey.F1Settings});

      // LED header must be visible
      TerminalModeWorkspace = workspace1;
      // This early read is replaced in OnActivated before the value is ever used.
      if (repository.CurrentTerminalSettings != null)
      {
        if (repository.CurrentTerminalSettings.LastSynchronizationTime != null)
          _lastSyncdate = repository.CurrentTerminalSettings.LastSynchronizationTime.Value;
      }
    }
    
    // RED KEY/ESC:
    // - Exit this program
    public void OnESC_Close()
    {
      Exit();
    }

    // PURP KEY/F1:
    // - Settings/Programming mode
    public void OnF1_Settings()
    {
      OpenSettings();
    }
        
    public override void OnActivated()
    {
      // A failure while refreshing is shown as a system error instead of ending activation, so the
      // sync check below still runs.
      try {
        base.OnActivated();
        Refresh();  // Refresh the display (if necessary)

      }catch(Exception ex){

        MessageForm.ShowSystemError(ex.Message, ex);
      }

      if (!_syncnoti)
      {
        _lastSyncdate = repository.CurrentTerminalSettings == null ? null : repository.CurrentTerminalSettings.LastSynchronizationTime;
        if (_lastSyncdate.HasValue)
        {
          // HasValue implies the settings exist here. For example, a last sync at 08:00 yesterday
          // checked at 09:00 today is 25 hours, so the warning appears, while 23 hours would not
          // trigger it.
          TimeSpan span = WindowsCE.DateTime.Now.Subtract(repository.CurrentTerminalSettings.LastSynchronizationTime.Value);
          if (span.TotalHours > 24)
          {
            NotifySynchroRequired();
          }
        }
      }
    }

    public override void OnDeactivated()
    {
      base.OnDeactivated();
      // nothing to do
    }
    
    public override void OnDialogClosed(object tag, bool result)
		{
      // The tag must not be null here. Only a yes on ExitQuestion closes the FormContainer, and a
      // no or any other dialog goes back with Stack.Back.
      if (tag.Equals("ExitQuestion"))
      {
        if (result == true)
        {
          RootWorkItem.Items.Get<FormContainer>(ViewNames.FormContainer).Close();
          return;
        }
      }
      Stack.Back();
		}

    /// <summary>
    /// The method returns false for every key, these four included.
    /// </summary>
    protected override bool OnKeyPressed(KeyEventArgs e)
    {

      // X" cashier in Redemption mode
      if (e.KeyCode == Keys.D1)
      {
        OpenRedemptionMode();
      }
      // X2" cashier in Balance Inquiry mode
      if (e.KeyCode == Keys.D2)
      {
        OpenBalanceInquiryMode();
      }
      // X3" cashier in Synchronize mode
      if (e.KeyCode == Keys.D3)
      {
        OpenSynchronization();
      }
      // X4" cashier in Reports mode
      if (e.KeyCode == Keys.D4)
      {
        OpenReports();
      }
      
      return false;
    }

    private void menuItemRedemption_Click(object sender, EventArgs e)
    {
      OpenRedemptionMode();
    }

    private void menuItemBalance_Click(object sender, EventArgs e)
    {
      OpenBalanceInquiryMode();
    }

    private void menuItemSync_Click(object sender, EventArgs e)
    {
      OpenSynchronization();
    }

    private void menuItemReports_Click(object sender, EventArgs e)
    {
      OpenReports();
    }

    private void menuItemExit_Click(object sender, EventArgs e)
    {
      Exit();
    }

    private void OpenRedemptionMode()
    {
      // The same guard appears in OpenBalanceInquiryMode and OpenReports: with no stored terminal
      // settings, or with Upgraded set, the user is told to synchronize instead.
      if (repository.CurrentTerminalSettings != null &&
          !userSettings.ControlSettings.Upgraded)
      {
        // Push returns the new CashierLogin, and setting ToMode is the only step that differs from
        // balance inquiry.
        CashierLogin cashierLogin = (CashierLogin)Stack.Push<CashierLogin>();
        cashierLogin.ToMode = CashierLogin.Mode.Redemption;
      }
      else
      {
        NotificationView.ShowInfo("Important", "Synchronization required");
      }
      
    }

    private void OpenBalanceInquiryMode()
    {
      if (repository.CurrentTerminalSettings != null &&
          !userSettings.ControlSettings.Upgraded)
      {
        CashierLogin cashierLogin = (CashierLogin)Stack.Push<CashierLogin>();
        cashierLogin.ToMode = CashierLogin.Mode.Balance;
      }
      else
      {
        NotificationView.ShowInfo("Important", "Synchronization required");
      }
    }

    private void OpenSynchronization()
    {
      // Synchronization and settings open without the guard, so a terminal with no settings can
      // still synchronize.
      Stack.Push<Features.Synchronization.View>();
    }

    private void OpenSettings()
    {
      Stack.Push<Features.Settings.MenuView>();
    }

    private void OpenReports()
    {
      if (repository.CurrentTerminalSettings != null &&
          !userSettings.ControlSettings.Upgraded)
      {      
        Stack.Push<Features.Reports.MainView>();
      }
      else
      {
        NotificationView.ShowInfo("Important", "Synchronization required");
      }
    }

    private void Exit()
    {
      // This tag string must match the one tested in OnDialogClosed.
      MessageBoxView.ShowDialog(MessageBoxView.MessageIcon.Question, this, 
        "ExitQuestion", "Exit Application", "Are you sure you want to exit?");
    }

    private void NotifySynchroRequired()
    {
      _syncnoti = true;

      // Called only after HasValue was checked. The platform MessageBox blocks this call until it
      // is dismissed, and its result never passes through OnDialogClosed; the date prints as
      // month/day/year with 24-hour time.
      System.Windows.Forms.MessageBox.Show(String.Format("Please synchronize your terminal.\nLast synchronization date: {0}", _lastSyncdate.Value.ToString("MM/dd/yyyy HH:mm:ss")), "MobiWIC Alert",
              MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }
  }
}
