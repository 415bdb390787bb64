using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.IoC;
using SimpleFileDB;
using UI;
using UI.Features.MessageBox;
using UI.Features.Redemption;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program as Main joins it, on a terminal data folder (\FileBox\MWICData) made anew for
    /// each test, with keys sent to the main window and to the forms it opens.
    /// </summary>
    public abstract class ProgramDriver : IDisposable
    {
        protected FormContainer container;
        private readonly Queue<KeyValuePair<Func<bool>, Action>> answers = new Queue<KeyValuePair<Func<bool>, Action>>();
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private DateTime waited = DateTime.Now;
        private bool stuck;

        /// <summary>
        /// Answers the forms as they open; 15 s without the awaited one it gives up, closing
        /// the forms and the Enter lock, so that the test fails instead of hanging.
        /// </summary>
        protected ProgramDriver()
        {
            answerer.Tick += delegate
            {
                bool waiting = answers.Count > 0 || Application.OpenForms.Cast<Form>().Any(f => f.Modal) || (container != null && Texts(container).Any(t => t.StartsWith("Press [ENT]")));
                if (answers.Count > 0 && answers.Peek().Key())
                {
                    waited = DateTime.Now;
                    answers.Dequeue().Value();
                }
                else if (!waiting)
                    waited = DateTime.Now;
                else if (stuck || DateTime.Now - waited > TimeSpan.FromSeconds(15))
                {
                    stuck = true;
                    answers.Clear();
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                        form.DialogResult = DialogResult.Cancel;
                    TerminalData.Remove();
                    Press(Keys.Enter);
                }
            };
            answerer.Start();
        }

        protected FormStack Start(TerminalSettings settings, bool upgraded)
        {
            UserSettingsService userSettings = TerminalData.NewDataFolder();
            userSettings.ControlSettings.Upgraded = upgraded;
            userSettings.ControlSettings.Save();
            if (settings != null)
                new RepositoryService(userSettings).SetTerminalSettings(settings);
            return Run();
        }

        protected FormStack Run()
        {
            // Application.Run would install it: the scanner's barcodes come back through it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Mono's context posts through one control, made on the first thread that needed it;
            // xunit may run this test on another thread, which alone pumps this test's windows.
            Control marshal = new Control();
            marshal.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, marshal);
            container = Program.Start();
            container.Show();
            Application.DoEvents();
            // As in a new process, the sale screen is built anew.
            RootWorkItem.Services.AddOnDemand<TransactionView>();
            return RootWorkItem.Items.Get<FormStack>(ItemNames.ViewStack);
        }

        protected void Press(Keys key)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(container, new object[] { new KeyEventArgs(key) });
            Application.DoEvents();
        }

        /// <summary>
        /// Types keys ('\r' Enter, '\x1b' Escape) into the control with the focus in the form.
        /// </summary>
        protected static void Type(Form form, string keys)
        {
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // As activation does: the first control that takes the focus gets it.
            if (form.ActiveControl == null)
                form.SelectNextControl(form, true, true, true, true);
            foreach (char key in keys)
            {
                Control target = form;
                while (target is ContainerControl && ((ContainerControl)target).ActiveControl != null)
                    target = ((ContainerControl)target).ActiveControl;
                Keys code = key == '\r' ? Keys.Enter : key == '\x1b' ? Keys.Escape : (Keys)char.ToUpper(key);
                foreach (Message message in new[] { Message.Create(target.Handle, 0x100, (IntPtr)code, IntPtr.Zero), Message.Create(target.Handle, 0x102, (IntPtr)key, IntPtr.Zero) })
                {
                    Message m = message;
                    if (!target.PreProcessMessage(ref m))
                        wndProc.Invoke(target, new object[] { m });
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// The next form with this title that opens over the program gets these keys.
        /// </summary>
        protected void Answer(string title, string keys)
        {
            When(() => Application.OpenForms.Cast<Form>().Any(f => f.Modal && f.Visible && f.Text == title),
                () => Type(Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Text == title), keys));
        }

        protected void When(Func<bool> ready, Action act)
        {
            answers.Enqueue(new KeyValuePair<Func<bool>, Action>(ready, act));
        }

        /// <summary>
        /// The cashier presses Enter at "Press [ENT] to finalize the transaction." and the
        /// participant takes the card out.
        /// </summary>
        protected void EnterAndRemoveCard()
        {
            When(() => Texts(container).Any(t => t.StartsWith("Press [ENT]")), () =>
            {
                TerminalData.Remove();
                Press(Keys.Enter);
            });
        }

        protected static string[] Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts)).ToArray();
        }

        protected static Form[] Notifications()
        {
            return Application.OpenForms.OfType<NotificationView>().ToArray();
        }

        public virtual void Dispose()
        {
            answerer.Dispose();
            foreach (Form notification in Notifications())
                notification.Close();
            container.Dispose();
            SynchronizationContext.SetSynchronizationContext(context);
            Assert.False(stuck, "a form or the Enter lock waited in vain");
            Assert.Equal(0, answers.Count);
        }
    }

    /// <summary>
    /// A terminal as a synchronization leaves it, for BIN 610001 of the sample cards: lane 12,
    /// cashier 1001 (password 42), three items with their approved-product list (milk and cereal
    /// by UPC, bananas as cash value by PLU 4011, price keyed), the card service's settings; the SAM in its
    /// slot. Messages show 0 ms instead of 2 s.
    /// </summary>
    public static class TerminalData
    {
        public const string Milk = "012345678905";
        public static readonly string[] Descriptions = { "BANANAS", "WHOLE MILK 1 GAL", "CORN FLAKES 12 OZ" };
        public static readonly string Root = FindRoot(Path.GetDirectoryName(typeof(TerminalData).Assembly.Location));
        public static readonly string Reader = Path.Combine(FileSystemHelper.DataPath, "Reader");
        public static readonly string Card = Path.Combine(Reader, "slot0", "card.xml"), Removed = Path.Combine(FileSystemHelper.DataPath, "removed.xml");

        private static string FindRoot(string folder)
        {
            return File.Exists(Path.Combine(folder, "WICTerminal.slnx")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar)));
        }

        public static UserSettingsService NewDataFolder()
        {
            if (Directory.Exists(FileSystemHelper.DataPath))
                Directory.Delete(FileSystemHelper.DataPath, true);
            Directory.CreateDirectory(FileSystemHelper.RepositoryPath);
            return new UserSettingsService();
        }

        public static UserSettingsService Seed(string mode = null)
        {
            UserSettingsService userSettings = NewDataFolder();
            userSettings.SAMSettings.PIN = "1234";
            userSettings.SAMSettings.Save();
            RepositoryService repository = new RepositoryService(userSettings);
            repository.SetTerminalSettings(new TerminalSettings
            {
                TerminalId = "12", StoreName = "CORNER MARKET", SiteAddressLine1 = "1 MAIN ST", SiteCity = "SPRINGFIELD", SiteState = "IL", Mode = mode,
                ReceiptHeader = "CORNER MARKET", ReceiptTrainingHeader = "** TRAINING **", LastSynchronizationTime = DateTime.Now
            });
            repository.AppendCashier(new Cashier { CashierNumber = "1001", Name = "ANN", Password = "42" });
            repository.AppendWICAuthority(new WICAuthority { BIN = "610001", MerchantID = "M610" });
            repository.BulkAppendItem(new[]
            {
                new Item { ItemNumber = 4011, Description = Descriptions[0], RequirePriceEntry = true },
                new Item { ItemNumber = 1234567890, Description = Descriptions[1], Price = 3.49m },
                new Item { ItemNumber = 7084700047, Description = Descriptions[2], Price = 4.29m }
            });
            FileStore<APLRecord> apl = new FileStore<APLRecord>(FileSystemHelper.GetAPLFileName("610001", false));
            apl.Open();
            apl.Append(new APLRecord { UPCPLU = 40112, UPCLength = 12, ItemDescription = "BANANAS", CategoryCode = "19", CategoryDescription = "CASH VALUE", SubcategoryCode = "000", SubcategoryDescription = "FRUITS AND VEGETABLES", BenefitUnit = "$", BenefitQuantity = 1 });
            apl.Append(new APLRecord { UPCPLU = 12345678905, UPCLength = 12, ItemDescription = "MILK WHOLE GALLON", CategoryCode = "02", CategoryDescription = "MILK", SubcategoryCode = "101", SubcategoryDescription = "WHOLE MILK", BenefitUnit = "GAL", BenefitQuantity = 1 });
            apl.Append(new APLRecord { UPCPLU = 70847000471, UPCLength = 12, ItemDescription = "CEREAL CORN FLAKES", CategoryCode = "05", CategoryDescription = "CEREAL", SubcategoryCode = "100", SubcategoryDescription = "BREAKFAST CEREAL", BenefitUnit = "OZ", BenefitQuantity = 12 });
            apl.Close();
            repository.IndexAPLFile("610001");
            repository.BulkAppendTerminalMessages(new[] { new TerminalMessage { Code = "WSPI_ENTER_PIN_CANCELLED", Text = "PIN entry cancelled" } });
            repository.SaveOrUpdateTerminalTimeStamp(new TerminalTimestamp { Timestamp = DateTime.Now.AddDays(-1) });

            string data = Path.Combine(Root, "WSPI", "data");
            string wspi = File.ReadAllText(Path.Combine(data, "wspi.xml")).Replace("\"2000\"", "\"0\"");
            // In training, the sample card's last digit, 9, makes it a training card.
            if (mode == "Training")
                wspi = wspi.Replace("\"TrainingCardPosition\" Value=\"7\"", "\"TrainingCardPosition\" Value=\"16\"");
            File.WriteAllText(Path.Combine(FileSystemHelper.RepositoryPath, "wspi.xml"), wspi);
            File.Copy(Path.Combine(data, "terminalphrases.xml"), Path.Combine(FileSystemHelper.RepositoryPath, "terminalphrases.xml"));
            File.Copy(Path.Combine(data, "hcl.xsd"), Path.Combine(FileSystemHelper.DataPath, "hcl.xsd"));
            Environment.SetEnvironmentVariable("WIC_READER_FOLDER", Reader);
            Directory.CreateDirectory(Path.Combine(Reader, "slot0"));
            Directory.CreateDirectory(Path.Combine(Reader, "slot1"));
            File.Copy(Path.Combine(Root, "stubs", "cards", "sam.xml"), Path.Combine(Reader, "slot1", "sam.xml"));
            return userSettings;
        }

        /// <summary>
        /// A copy of the sample participant's card, as the card writes to it.
        /// </summary>
        public static void Insert()
        {
            File.Copy(Path.Combine(Root, "stubs", "cards", "participant.xml"), Card, true);
        }

        public static void Remove()
        {
            if (File.Exists(Card))
            {
                File.Delete(Removed);
                File.Move(Card, Removed);
            }
        }
    }
}
