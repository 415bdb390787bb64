/*
 * Edits the user's preferences held by the injected UserSettingsService. OnActivated copies the
 * stored values into the radio buttons and check boxes. OnENT_OK reads them back, saves, steps
 * back and shows a confirmation. Each radio button's Tag holds its value in milliseconds as a
 * string, while its Text shows seconds. The Tags are parsed both when loading and when saving, so
 * they tie the two directions together. While a radio group has focus, the digit keys pick an
 * option in that group.
 */
using UI.Infrastructure.GUI;
using UI.Services;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Helpers;

namespace UI.Features.Settings
{
    public partial class PreferencesView : NavigableViewBase
    {
        /// <summary>
        /// Settings store this view reads in OnActivated and writes in OnENT_OK.
        /// </summary>
        private UserSettingsService userSettings;
        
        /// <summary>
        /// The IoC container builds the view through this constructor and supplies the
        /// UserSettingsService.
        /// </summary>
        [InjectionConstructor]
        public PreferencesView([ServiceDependency] UserSettingsService userSettings)
            : base()
        {
            this.userSettings = userSettings;
            // Creates the controls, so it must run before any code below touches them.
            InitializeComponent();

            this.SetNavigationKeys(NavigationKey.EscCancel, NavigationKey.EntOK);
        }

        public void OnESC_Cancel()
        {
            // Closes without writing anything, so edits are dropped and the next OnActivated
            // reloads the stored values.
            this.CloseView();
        }

        public void OnENT_OK()
        {
          // The DT buttons share panel1 as their container, so at most one is checked; its Tag
          // gives milliseconds, e.g. DT3's "3000" stores 3000. If none is checked,
          // NotificationTime keeps its old value.
          if(radioButtonDT1.Checked)
               userSettings.PreferencesSettings.NotificationTime = int.Parse(radioButtonDT1.Tag.ToString());
          if(radioButtonDT2.Checked)
                userSettings.PreferencesSettings.NotificationTime  = int.Parse(radioButtonDT2.Tag.ToString());
          if (radioButtonDT3.Checked)
              userSettings.PreferencesSettings.NotificationTime = int.Parse(radioButtonDT3.Tag.ToString());
          if (radioButtonDT4.Checked)
              userSettings.PreferencesSettings.NotificationTime = int.Parse(radioButtonDT4.Tag.ToString());
          if (radioButtonDT5.Checked)
              userSettings.PreferencesSettings.NotificationTime = int.Parse(radioButtonDT5.Tag.ToString());

          // The TT buttons are the only radio buttons placed directly on the view, so they form
          // their own group; e.g. TT3 shows "90" and stores 90000. If none is checked, Timeout is
          // unchanged.
          if (radioButtonTT1.Checked)
              userSettings.PreferencesSettings.Timeout = int.Parse(radioButtonTT1.Tag.ToString());
          if (radioButtonTT2.Checked)
              userSettings.PreferencesSettings.Timeout = int.Parse(radioButtonTT2.Tag.ToString());
          if (radioButtonTT3.Checked)
              userSettings.PreferencesSettings.Timeout = int.Parse(radioButtonTT3.Tag.ToString());
          if (radioButtonTT4.Checked)
              userSettings.PreferencesSettings.Timeout = int.Parse(radioButtonTT4.Tag.ToString());

          userSettings.PreferencesSettings.AutoInputPanel = checkBox1.Checked;

          userSettings.PreferencesSettings.PrintBeginningBalance = checkBox2.Checked;

          // The change is measured before the stored value is overwritten, so the logger is
          // reconfigured only when the trace setting actually flips.
          bool traceChanged = (userSettings.PreferencesSettings.TraceActive != checkBox3.Checked);
          userSettings.PreferencesSettings.TraceActive = checkBox3.Checked;
          if (traceChanged)
            LoggerHelper.Configure(userSettings.PreferencesSettings.TraceActive);

          userSettings.PreferencesSettings.AutoWifi = checkBox4.Checked;

          // Persists all values before leaving, so the notification below reports settings already
          // saved.
          userSettings.PreferencesSettings.Save();

          Stack.Back();

          MessageBox.NotificationView.ShowInfo("Apply Settings", "Changes successfully applied!");

        }

        /// <summary>
        /// A digit picks the option at that position in whichever group has focus: 1–5 for
        /// notification time, 1–4 for timeout. True means the key was consumed. Any other key, or 5
        /// while a timeout button has focus, falls through to false.
        /// </summary>
        protected override bool OnKeyPressed(KeyEventArgs e)
        {
          if (NotificationtimeFocused)
          {
              if (e.KeyCode == Keys.D1)
              {
                  radioButtonDT1.Checked = true;
                  return true;
              }
              if (e.KeyCode == Keys.D2)
              {
                  radioButtonDT2.Checked = true;
                  return true;
              }
              if (e.KeyCode == Keys.D3)
              {
                  radioButtonDT3.Checked = true;
                  return true;
              }
              if (e.KeyCode == Keys.D4)
              {
                  radioButtonDT4.Checked = true;
                  return true;
              }
              if (e.KeyCode == Keys.D5)
              {
                  radioButtonDT5.Checked = true;
                  return true;
              }
          }

          if (TimeoutFocused)
          {
                if (e.KeyCode == Keys.D1)
                {
                    radioButtonTT1.Checked = true;
                    return true;
                }
                if (e.KeyCode == Keys.D2)
                {
                    radioButtonTT2.Checked = true;
                    return true;
                }
                if (e.KeyCode == Keys.D3)
                {
                    radioButtonTT3.Checked = true;
                    return true;
                }
                if (e.KeyCode == Keys.D4)
                {
                    radioButtonTT4.Checked = true;
                    return true;
                }
          }
            return false;
        }

        /// <summary>
        /// True when any of the five notification-time buttons has focus.
        /// </summary>
        private bool NotificationtimeFocused
        {
          get
          {
            bool result;
            if (!(radioButtonDT1.Focused || radioButtonDT2.Focused || radioButtonDT3.Focused || radioButtonDT4.Focused))
              result = radioButtonDT5.Focused;
            else
              result = true;
            return result;
          }
        }

        /// <summary>
        /// True when any of the four timeout buttons has focus.
        /// </summary>
        private bool TimeoutFocused
        {
          get
          {
            bool result;
            if (!(radioButtonTT1.Focused || radioButtonTT2.Focused || radioButtonTT3.Focused))
              result = radioButtonTT4.Focused;
            else
              result = true;
            return result;
          }
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // A button is checked only when its Tag equals the stored value, e.g. NotificationTime
            // 4000 checks DT4 alone. A stored value such as 2500 matches no Tag and leaves the
            // whole group unchecked.
            radioButtonDT1.Checked = int.Parse(radioButtonDT1.Tag.ToString()).Equals(userSettings.PreferencesSettings.NotificationTime);
            radioButtonDT2.Checked = int.Parse(radioButtonDT2.Tag.ToString()).Equals(userSettings.PreferencesSettings.NotificationTime);
            radioButtonDT3.Checked = int.Parse(radioButtonDT3.Tag.ToString()).Equals(userSettings.PreferencesSettings.NotificationTime);
            radioButtonDT4.Checked = int.Parse(radioButtonDT4.Tag.ToString()).Equals(userSettings.PreferencesSettings.NotificationTime);
            radioButtonDT5.Checked = int.Parse(radioButtonDT5.Tag.ToString()).Equals(userSettings.PreferencesSettings.NotificationTime);


            radioButtonTT1.Checked = int.Parse(radioButtonTT1.Tag.ToString()).Equals(userSettings.PreferencesSettings.Timeout);
            radioButtonTT2.Checked = int.Parse(radioButtonTT2.Tag.ToString()).Equals(userSettings.PreferencesSettings.Timeout);
            radioButtonTT3.Checked = int.Parse(radioButtonTT3.Tag.ToString()).Equals(userSettings.PreferencesSettings.Timeout);
            radioButtonTT4.Checked = int.Parse(radioButtonTT4.Tag.ToString()).Equals(userSettings.PreferencesSettings.Timeout);

            // The check boxes mirror the stored flags directly.
            checkBox1.Checked = userSettings.PreferencesSettings.AutoInputPanel;
            checkBox2.Checked = userSettings.PreferencesSettings.PrintBeginningBalance;

            checkBox3.Checked = userSettings.PreferencesSettings.TraceActive;
            checkBox4.Checked = userSettings.PreferencesSettings.AutoWifi;
        }
      
    }
}
