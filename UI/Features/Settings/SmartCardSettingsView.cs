/*
 * Lets the operator pick reader slot 1 or 2, using the radio buttons or the digit keys, and saves
 * that choice. On activation the buttons are synced to the stored SAM slot. On Enter, a changed
 * slot is written into the WSPI configuration file and into the user settings, and then the view
 * goes back and reports success. Errors while applying show an error notification; errors during
 * activation show a system error and go back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using UI.Features.MessageBox;
using UI.Helpers;
using UI.Infrastructure;
using UI.Infrastructure.GUI;
using UI.Services;
using OpenNETCF.IoC;
using System.Xml;

namespace UI.Features.Settings
{
    public class SmartCardSettingsView : NavigableViewBase
    {

        private UserSettingsService userSettings;

        #region Constructor

        [InjectionConstructor]
        public SmartCardSettingsView([ServiceDependency] UserSettingsService userSettings)
        {
            InitializeComponent();
            this.userSettings = userSettings;
            SetNavigationKeys(NavigationKey.EscBack, NavigationKey.EntOK);
        }

        #endregion Constructor

        #region Event Handlers

        public void OnESC_Back()
        {
            CloseView();
        }

        public void OnENT_OK()
        {
            try
            {
                // The slot is 1 when radioButton1 is checked and 2 otherwise, so only 1 or 2 is
                // ever stored.
                int newSlot = radioButton1.Checked ? 1 : 2;
                if (newSlot != userSettings.SAMSettings.Slot)
                {
                    // The file is updated first; if that throws, the stored setting is not changed
                    // and the error is reported by the catch below.
                    UpdateWspiSettings(newSlot);
                    userSettings.SAMSettings.Slot = radioButton1.Checked ? 1 : 2;
                    userSettings.SAMSettings.Save();
                }

                Stack.Back();

                UI.Features.MessageBox.NotificationView.ShowInfo("Apply Settings", "Changes successfully applied!");
            }
            catch (Exception ex)
            {
                UI.Features.MessageBox.NotificationView.ShowError("Apply Settings Error", ex.Message);
            }
        }

        private void UpdateWspiSettings(int newslot)
        {
            string filename = FileSystemHelper.GetWSPIFileName(false);
            if (System.IO.File.Exists(filename))
            {
                XmlDocument xwspi = new XmlDocument();
                xwspi.Load(filename);
                // Looks for the ReaderName key in the WICKeys section; if the file or the node is
                // missing, nothing is written and no error is raised.
                XmlNode nd = xwspi.SelectSingleNode("//Section[@Name='WICKeys']/Key[@Name='ReaderName']");
                if(nd != null)
                {
                    // For example, slot 2 gives "ICC Terminal #: 2". A ReaderName node without a
                    // Value attribute throws here, and OnENT_OK reports that as an error.
                    nd.Attributes["Value"].InnerText = string.Format("ICC Terminal #: {0}", newslot);
                    xwspi.Save(filename);
                }

            }

        }

        protected override bool OnKeyPressed(KeyEventArgs e)
        {
            // Digit keys 1 and 2 check the matching button, uncheck the other and are consumed;
            // any other key returns false, unhandled.
            if (e.KeyCode == Keys.D1 || e.KeyCode == Keys.D2)
            {
                if (e.KeyCode == Keys.D1)
                {
                    radioButton1.Checked = true;
                    radioButton2.Checked = false;
                }
                else if (e.KeyCode == Keys.D2)
                {
                    radioButton2.Checked = true;
                    radioButton1.Checked = false;
                }

                e.Handled = true;
                return true;
            }
            return false;
        }


        public override void OnActivated()
        {
            try
            {
                base.OnActivated();
  
                // Buttons change only when the stored slot is 1 or 2 and its button is not already
                // checked; any other stored value leaves them as they are.
                if (userSettings.SAMSettings.Slot == 1 && !radioButton1.Checked)
                {
                    radioButton1.Checked = true;
                    radioButton2.Checked = false;
                }
                else if (userSettings.SAMSettings.Slot == 2 && !radioButton2.Checked)
                {
                    radioButton1.Checked = false;
                    radioButton2.Checked = true;
                }

            }
            catch (Exception ex)
            {
                MessageForm.ShowSystemError(ex.Message, ex);
                Stack.Back();
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI.Features.Settings.SmartCardSettingsView));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 17);
            this.label1.Text = "Slot:";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 40);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(240, 25);
            // 
            // radioButton1
            // 
            this.radioButton1.Location = new System.Drawing.Point(47, 79);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(33, 21);
            this.radioButton1.TabIndex = 3;
            this.radioButton1.Text = "1";
            // 
            // radioButton2
            // 
            this.radioButton2.Location = new System.Drawing.Point(84, 79);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(33, 21);
            this.radioButton2.TabIndex = 4;
            this.radioButton2.Text = "2";
            // 
            // SmartCardSettingsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.label1);
            this.Name = "SmartCardSettingsView";
            this.Size = new System.Drawing.Size(240, 320);
            this.ResumeLayout(false);

        }

        private IContainer components;
        private Label label1;
        private PictureBox pictureBox3;
        private RadioButton radioButton1;
        private RadioButton radioButton2;


        #endregion Event Handlers
        
    }
}
