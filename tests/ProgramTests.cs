/*
 * Drives the main window through ProgramDriver: Start opens the form stack on the given terminal
 * settings, Press sends keys to it, and Texts and Notifications read what the screens and pop-ups
 * show. The tests check the menu's layout and its single stale-synchronization alert, the exit
 * question and menu keys refused before synchronization. They also check the settings menu,
 * navigation keys set twice, and a synchronization against a back office under test that frees the
 * sale keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Features;
using UI.Features.MessageBox;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window and its menu.
    /// </summary>
    public class ProgramTests : ProgramDriver
    {
        [Fact]
        public void MainMenuShowsWithHeaderModeBannerTilesAndStaleSyncWarningOnce()
        {
            int alerts = 0;
            // A Windows Forms timer ticks on the UI thread whenever messages are pumped, closing
            // and counting each form titled "MobiWIC Alert" shown during start-up.
            Timer alertCloser = new Timer { Interval = 100 };
            alertCloser.Tick += delegate
            {
                // The forms are copied with ToArray first because closing a form changes OpenForms
                // while it is being enumerated.
                foreach (Form alert in Application.OpenForms.Cast<Form>().Where(f => f.Text == "MobiWIC Alert").ToArray())
                {
                    alerts++;
                    alert.Close();
                }
            };
            alertCloser.Start();
            // The last synchronization is 25 hours back, so exactly one alert must be closed
            // during start.
            FormStack stack = Start(new TerminalSettings { TerminalId = "12", Mode = "Training", LastSynchronizationTime = DateTime.Now.AddHours(-25) }, false);
            Assert.Equal(1, alerts);

            MainMenuView menu = Assert.IsType<MainMenuView>(stack.Current);
            Assert.True(menu.Visible);
            Control header = (Control)RootWorkItem.SmartParts.Get(ViewNames.AppHeader);
            Control banner = (Control)RootWorkItem.SmartParts.Get(ViewNames.TerminalMode);
            // Header and banner sit two levels below the menu, so their grandparent must be the
            // menu itself.
            Assert.Same(menu, header.Parent.Parent);
            Assert.Same(menu, banner.Parent.Parent);
            Assert.True(header.Visible && banner.Visible);
            Assert.Contains("mWIC", Texts(header)[1]);
            Assert.Equal("Training Mode", Texts(banner)[1]);
            foreach (string tile in new[] { "pictureBox1", "pictureBox2", "pictureBox3", "pictureBox4" })
                Assert.NotNull(((PictureBox)menu.Controls[tile]).Image);
            foreach (string key in new[] { "ESC_Close", "F1_Settings" })
                Assert.True(menu.Controls.Find(key, true).Single().Visible);

            // Going into settings and back must put the header on the menu again without raising
            // the alert a second time.
            Press(Keys.F1);
            Press(Keys.Escape);
            Assert.Same(menu, stack.Current);
            Assert.Same(menu, header.Parent.Parent);
            Assert.Equal(1, alerts);
            alertCloser.Dispose();
        }

        [Fact]
        public void EscapeAsksBeforeExitingNoStaysYesCloses()
        {
            FormStack stack = Start(null, false);

            // Escape asks first: F2 leaves the question and keeps the menu, while a second Escape
            // followed by F1 disposes the container.
            Press(Keys.Escape);
            Assert.IsType<MessageBoxView>(stack.Current);
            Assert.Contains("Are you sure you want to exit?", Texts(stack.Current));
            Press(Keys.F2);
            Assert.IsType<MainMenuView>(stack.Current);
            Assert.False(container.IsDisposed);

            Press(Keys.Escape);
            Press(Keys.F1);
            Assert.True(container.IsDisposed);
        }

        [Fact]
        public void RedemptionBalanceAndReportsWaitForSynchronization()
        {
            FormStack stack = Start(null, false);
            // Keys 1, 2 and 4 each leave the menu in place with one notification, closed each time
            // so that the next Single finds only the new one.
            foreach (Keys key in new[] { Keys.D1, Keys.D2, Keys.D4 })
            {
                Press(key);
                Assert.IsType<MainMenuView>(stack.Current);
                Assert.Contains("Synchronization required", Texts(Notifications().Single()));
                Notifications().Single().Close();
            }

            // The first container is disposed before a second Start on settings synchronized just
            // now, and key 1 is still refused there.
            container.Dispose();
            stack = Start(new TerminalSettings { TerminalId = "12", LastSynchronizationTime = DateTime.Now }, true);
            Press(Keys.D1);
            Assert.IsType<MainMenuView>(stack.Current);
            Assert.Contains("Synchronization required", Texts(Notifications().Single()));
        }

        [Fact]
        public void F1OpensTheSettingsMenu()
        {
            FormStack stack = Start(null, false);

            Press(Keys.F1);
            Assert.IsType<UI.Features.Settings.MenuView>(stack.Current);
            Control header = (Control)RootWorkItem.SmartParts.Get(ViewNames.AppHeader);
            Assert.Same(stack.Current, header.Parent.Parent);
            Assert.True(header.Visible);
            Press(Keys.Escape);
            Assert.IsType<MainMenuView>(stack.Current);
        }

        /// <summary>
        /// A screen that sets its keys twice, the second time as the first.
        /// </summary>
        private class KeysSetTwiceView : NavigableViewBase
        {
            public int Prints;

            /// <summary>
            /// Both calls make the same buttons; the test checks that the second set replaces the
            /// first instead of adding to it.
            /// </summary>
            public KeysSetTwiceView()
            {
                SetNavigationKeys(NavigationKey.EscBack, NavigationKey.F1Print);
                SetNavigationKeys(NavigationKey.EscBack, NavigationKey.F1Print);
            }

            public void OnF1_Print()
            {
                Prints++;
            }
        }

        [Fact]
        public void KeysSetAgainReplaceTheEarlierButtonsAndAPressActsOnce()
        {
            FormStack stack = Start(null, false);
            KeysSetTwiceView view = new KeysSetTwiceView();
            stack.Push(view);

            // Exactly one of each button and one pictureBox2 must remain, and F1 must call
            // OnF1_Print once.
            Assert.Single(view.Controls.Find("F1_Print", true));
            Assert.Single(view.Controls.Find("ESC_Back", true));
            Assert.Single(view.Controls.Find("pictureBox2", true));
            Press(Keys.F1);
            Assert.Equal(1, view.Prints);
        }

        [Fact]
        public void Key3SynchronizesWithTheBackOfficeAndTheSaleJobsNoLongerWait()
        {
            using (BackOfficeUnderTest backOffice = new BackOfficeUnderTest())
            {
                FormStack stack = Start(null, true);
                // The synchronization service URL points at the local back office before key 3 is
                // pressed.
                RootWorkItem.Services.Get<UserSettingsService>().SynchronizationSettings.ServiceUrl = backOffice.Url;

                Press(Keys.D3);
                ViewBase view = Assert.IsType<UI.Features.Synchronization.View>(stack.Current);
                // Pumps messages for up to 600 × 50 ms (30 s) until the view shows a text starting
                // with "Synchronization ".
                for (int i = 0; i < 600 && !Texts(view).Any(t => t.StartsWith("Synchronization ")); i++)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
                Assert.Contains("Synchronization completed", Texts(view));
                Assert.Contains("transaction(s)", File.ReadAllText(backOffice.Received));

                Press(Keys.Escape);
                Assert.IsType<MainMenuView>(stack.Current);
                // After synchronizing, key 1 opens cashier sign-in without any notification.
                Press(Keys.D1);
                Assert.IsType<CashierLogin>(stack.Current);
                Assert.Empty(Notifications());
            }
        }
    }
}
