/*
 * Drives the running program through its settings menu by pressing keys, and checks what each
 * screen stores. Preferences go to user settings and are read back by a fresh UserSettingsService,
 * the SAM slot rewrites the reader name in the WSPI file, and the terminal timestamp goes through
 * RepositoryService. Each test starts the program with Start and reads the current view from the
 * returned FormStack. AnswerDateForm starts a timer before the key or call that opens the date
 * form, answers the form from the timer's ticks and counts it in dateForms, which the tests
 * compare with the number of prompts they expect.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using log4net;
using OpenNETCF.IoC;
using UI.Features.Settings;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Model;
using UI.Services;
using UI.Services.TerminalTime;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings menu (F1 on the main menu) as the program joins it: preferences, the SAM slot
    /// and the terminal date, with keys sent to the main window and to the date form.
    /// </summary>
    public class SettingsTests : ProgramDriver
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this starts at zero per test; within a test
        /// it only grows, so the asserts expect running totals such as 1, 2, 3, 4.
        /// </summary>
        private int dateForms;

        /// <summary>
        /// Searches the whole control tree for the named control; Single throws if the name is
        /// missing or found twice, so a renamed control fails the test here.
        /// </summary>
        private static T Find<T>(Control view, string name) where T : Control
        {
            return (T)view.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Answers the date form, when it opens, with the key; before Enter it enters the date.
        /// </summary>
        private Timer AnswerDateForm(Keys key, DateTime? date = null)
        {
            // A Windows Forms timer ticks on the UI thread only while messages are being
            // processed, which lets it answer the date form while that form is open; callers
            // dispose it through using once the opening call returns.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // ToArray takes a snapshot because typing into a form can close it and change
                // Application.OpenForms mid-loop; only visible forms are taken, so a form already
                // answered and hidden is not counted again.
                foreach (SetDateTimeForm form in Application.OpenForms.OfType<SetDateTimeForm>().Where(f => f.Visible).ToArray())
                {
                    dateForms++;
                    if (date != null)
                    {
                        // Both the calendar and the picker get the date before the key is typed,
                        // so the entered value is in place whichever control the form reads on
                        // Enter.
                        form.Controls.OfType<MonthCalendar>().Single().SetDate(date.Value);
                        form.Controls.OfType<DateTimePicker>().Single().Value = date.Value;
                    }
                    // Enter is typed as a carriage return and any other key as escape, so only
                    // Keys.Enter accepts the form.
                    Type(form, key == Keys.Enter ? "\r" : "\x1b");
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Null means the repository holds no terminal timestamp, which the tests use to show that
        /// a cancelled prompt stored nothing.
        /// </summary>
        private static DateTime? TimeStamp()
        {
            TerminalTimestamp timestamp = RootWorkItem.Services.Get<RepositoryService>().GetTerminalTimeStamp();
            return timestamp == null ? (DateTime?)null : timestamp.Timestamp;
        }

        [Fact]
        public void PreferencesLoadSaveOnEnterAreReadBackAfterRestartAndEscapeChangesNothing()
        {
            FormStack stack = Start(null, false);
            // F1 opens the settings menu and 1 picks the preferences screen.
            Press(Keys.F1, Keys.D1);
            PreferencesView view = Assert.IsType<PreferencesView>(stack.Current);
            // Before any save, the second option of each radio group is checked and debug logging
            // is off.
            Assert.True(Find<RadioButton>(view, "radioButtonDT2").Checked && Find<RadioButton>(view, "radioButtonTT2").Checked);
            Assert.False(LogManager.GetLogger("Tests").IsDebugEnabled);

            // With the focus in the DT group, pressing 4 checks its fourth option; the expected
            // array below pairs DT4 with a notification time of 4000 and TT4 with a timeout of
            // 120000, the two checked boxes with two true flags, and AutoWifi stays false.
            Find<RadioButton>(view, "radioButtonDT1").Focus();
            Press(Keys.D4);
            Find<RadioButton>(view, "radioButtonTT4").Checked = true;
            Find<CheckBox>(view, "checkBox2").Checked = true;
            Find<CheckBox>(view, "checkBox3").Checked = true;
            Press(Keys.Enter);
            Assert.IsType<MenuView>(stack.Current);
            Assert.Contains("Changes successfully applied!", Texts(Notifications().Single()));
            // Saving switches debug logging on in the running program, without a restart.
            Assert.True(LogManager.GetLogger("Tests").IsDebugEnabled);
            // A new UserSettingsService rereads the stored settings, and the registered instance
            // is checked as well, so both the persisted copy and the one the program uses hold the
            // new values.
            PreferencesSettings saved = new UserSettingsService().PreferencesSettings;
            Assert.Equal(new object[] { 4000, 120000, true, true, false }, new object[] { saved.NotificationTime, saved.Timeout, saved.PrintBeginningBalance, saved.TraceActive, saved.AutoWifi });
            Assert.Equal(120000, RootWorkItem.Services.Get<UserSettingsService>().PreferencesSettings.Timeout);

            // Reopening shows the saved choices; the changes made next are left with Escape, which
            // must keep the stored notification time and debug logging as they were.
            Press(Keys.D1);
            view = Assert.IsType<PreferencesView>(stack.Current);
            Assert.True(Find<RadioButton>(view, "radioButtonDT4").Checked && Find<CheckBox>(view, "checkBox3").Checked);
            Find<RadioButton>(view, "radioButtonDT1").Focus();
            Press(Keys.D1);
            Find<CheckBox>(view, "checkBox3").Checked = false;
            Press(Keys.Escape);
            Assert.True(Assert.IsType<MenuView>(stack.Current).ContainsFocus);
            Assert.Equal(4000, new UserSettingsService().PreferencesSettings.NotificationTime);
            Assert.True(LogManager.GetLogger("Tests").IsDebugEnabled);
        }

        [Fact]
        public void SmartCardSlotRewritesOnlyTheReaderNameAndSavesTheSlotAnErrorKeepsBoth()
        {
            FormStack stack = Start(null, false);
            // Walks up from the test output folder until the solution file is found, then copies
            // the shipped wspi.xml to where the program reads it; File.Copy without overwrite
            // fails if a file is already there.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "WICTerminal.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string wspi = FileSystemHelper.GetWSPIFileName(false);
            File.Copy(Path.Combine(root, "WSPI", "data", "wspi.xml"), wspi);

            Press(Keys.F1, Keys.D2);
            SmartCardSettingsView view = Assert.IsType<SmartCardSettingsView>(stack.Current);
            Assert.True(Find<RadioButton>(view, "radioButton1").Checked);
            // 2 picks slot 2 and Enter applies it; slot 1 was the default.
            Press(Keys.D2, Keys.Enter);
            Assert.IsType<MenuView>(stack.Current);
            Assert.Contains("Changes successfully applied!", Texts(Notifications().Single()));
            Assert.Equal(2, new UserSettingsService().SAMSettings.Slot);
            // The saved file must equal the shipped one with only the reader name changed from 1
            // to 2, so any other rewritten key or any reordering fails the comparison.
            string[] before = KeyValues(Path.Combine(root, "WSPI", "data", "wspi.xml")), after = KeyValues(wspi);
            Assert.Equal(before.Select(k => k.Replace("ReaderName=ICC Terminal #: 1", "ReaderName=ICC Terminal #: 2")), after);
            Assert.Contains("ReaderName=ICC Terminal #: 2", after);

            // Waits until the success notification is gone, so the error check below sees only its
            // own notification.
            while (Notifications().Any())
                Application.DoEvents();
            Assert.True(stack.Current.FindForm().ContainsFocus);
            // An unclosed root element is not valid XML, so applying slot 1 fails: the view stays
            // open, an error is shown, and neither the saved slot nor the file changes.
            File.WriteAllText(wspi, "<WSPI>");
            Press(Keys.D2);
            Assert.True(Find<RadioButton>(stack.Current, "radioButton2").Checked);
            Press(Keys.D1, Keys.Enter);
            Assert.IsType<SmartCardSettingsView>(stack.Current);
            Assert.Contains("Apply Settings Error", Texts(Notifications().Single()));
            Assert.Equal(2, new UserSettingsService().SAMSettings.Slot);
            Assert.Equal("<WSPI>", File.ReadAllText(wspi));
        }

        /// <summary>
        /// Flattens every Key element anywhere in the file into a Name=Value string, in document
        /// order.
        /// </summary>
        private static string[] KeyValues(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return document.SelectNodes("//Key").Cast<XmlElement>().Select(k => k.GetAttribute("Name") + "=" + k.GetAttribute("Value")).ToArray();
        }

        [Fact]
        public void F2OnTheSettingsMenuStoresTheEnteredDateAndCancelStoresNothing()
        {
            FormStack stack = Start(null, false);
            Press(Keys.F1);
            // Escape on the date form cancels: one form was answered and no timestamp was stored.
            using (AnswerDateForm(Keys.Escape))
                Press(Keys.F2);
            Assert.Equal(1, dateForms);
            Assert.Null(TimeStamp());

            DateTime entered = new DateTime(2030, 5, 6, 7, 8, 9);
            // Enter stores the entered date exactly; this value has whole seconds, so nothing is
            // cut off.
            using (AnswerDateForm(Keys.Enter, entered))
                Press(Keys.F2);
            Assert.Equal(2, dateForms);
            Assert.Equal(entered, TimeStamp());
            Assert.True(Assert.IsType<MenuView>(stack.Current).ContainsFocus);
        }

        [Fact]
        public void ValidateTerminalDateAsksWithoutTimestampOrWhenTheClockIsBehindTheLastLogin()
        {
            Start(null, false);
            TerminalDateTimeService service = RootWorkItem.Services.Get<TerminalDateTimeService>();
            // With no stored timestamp, validation asks for the date; cancelling returns false and
            // stores nothing.
            using (AnswerDateForm(Keys.Escape))
                Assert.False(service.ValidateTerminalDate());
            Assert.Equal(1, dateForms);
            Assert.Null(TimeStamp());

            // The stored value is cut to whole seconds by subtracting the remainder of Ticks over
            // TicksPerSecond, so 10:15:30.750 comes back as 10:15:30.
            DateTime entered = DateTime.Now.AddMinutes(-5);
            using (AnswerDateForm(Keys.Enter, entered))
                Assert.True(service.ValidateTerminalDate());
            Assert.Equal(2, dateForms);
            Assert.Equal(entered.AddTicks(-(entered.Ticks % TimeSpan.TicksPerSecond)), TimeStamp());

            // Once a timestamp exists and the clock is not behind it, no form opens and the
            // current time is stored; the one-second margin covers the cut to whole seconds.
            DateTime before = DateTime.Now;
            Assert.True(service.ValidateTerminalDate());
            Assert.Equal(2, dateForms);
            Assert.InRange(TimeStamp().Value, before.AddSeconds(-1), DateTime.Now);

            // A stored timestamp a day ahead puts the clock behind the last login, so the form
            // opens again; cancelling keeps the later value, and entering the earlier date
            // replaces it.
            DateTime later = DateTime.Now.AddDays(1);
            RootWorkItem.Services.Get<RepositoryService>().SaveOrUpdateTerminalTimeStamp(new TerminalTimestamp { Timestamp = later });
            using (AnswerDateForm(Keys.Escape))
                Assert.False(service.ValidateTerminalDate());
            Assert.Equal(3, dateForms);
            Assert.Equal(later.AddTicks(-(later.Ticks % TimeSpan.TicksPerSecond)), TimeStamp());
            using (AnswerDateForm(Keys.Enter, entered))
                Assert.True(service.ValidateTerminalDate());
            Assert.Equal(4, dateForms);
            Assert.True(TimeStamp() < later);
        }

        /// <summary>
        /// Sends the keys one at a time through the base class's Press, in the order given, so F1
        /// then 1 opens the menu before choosing in it.
        /// </summary>
        private void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
                base.Press(key);
        }
    }
}
