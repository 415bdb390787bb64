/*
 * Runs SynchronizerService end to end against a back-office server on a loopback port, and checks
 * both what lands in the terminal's data folder and what the server receives. BackOfficeUnderTest
 * copies the files from the test output's data folder into a fresh temporary folder, starts the
 * server on it, and exposes its URL, the folder and the file where received uploads are written.
 * SyncTests gets a new instance per test: its field initializer starts the server, the constructor
 * wipes the terminal data folder and points the settings at the server, and Dispose stops the
 * server and deletes its folder. Tests edit the server's data files between syncs to change what
 * the next sync downloads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using UI.Helpers;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The back-office stand-in on a free port of this machine, serving a copy of its shipped data.
    /// </summary>
    public sealed class BackOfficeUnderTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own server data, so edits made by one test
        /// never reach another.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), "backoffice-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        private readonly BackOffice.Server server;

        public BackOfficeUnderTest()
        {
            Directory.CreateDirectory(Data);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
            // Port 0 lets the system choose a free port, which is read back and released before
            // the server is started on it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The server gets the data folder and the path of the received file, which the tests
            // read to see what was uploaded.
            server = new BackOffice.Server(port, Data, Received);
            server.Start();
            Url = string.Format("http://127.0.0.1:{0}/TerminalSyncService.asmx", port);
        }

        /// <summary>
        /// The file lies inside Data, so Dispose removes it along with the folder.
        /// </summary>
        public string Received
        {
            get { return Path.Combine(Data, "received.txt"); }
        }

        /// <summary>
        /// Stops serving but keeps the data, so a test can make the back office unreachable and
        /// still inspect the folder; Dispose later stops the server again and deletes the folder.
        /// </summary>
        public void Stop()
        {
            server.Stop();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(Data, true);
        }
    }

    /// <summary>
    /// SynchronizerService against the back-office stand-in, on a terminal data folder
    /// (\FileBox\MWICData) made anew for each test.
    /// </summary>
    [Collection("Terminal data folder")]
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the server is up and its URL is
        /// known when the settings are pointed at it.
        /// </summary>
        private readonly BackOfficeUnderTest backOffice = new BackOfficeUnderTest();
        private readonly UserSettingsService userSettings;
        private readonly RepositoryService repository;
        private readonly SynchronizerService synchronizer;

        public SyncTests()
        {
            // Removes terminal data left by an earlier test so each test starts empty; the
            // Collection attribute keeps tests that share this folder from running at the same
            // time.
            if (Directory.Exists(FileSystemHelper.DataPath))
                Directory.Delete(FileSystemHelper.DataPath, true);
            FileSystemHelper.HideFiles();
            userSettings = new UserSettingsService();
            // The URL is set on this settings instance before the repository and synchronizer are
            // built, and both receive the same instance.
            userSettings.SynchronizationSettings.ServiceUrl = backOffice.Url;
            repository = new RepositoryService(userSettings);
            synchronizer = new SynchronizerService(repository, userSettings);
        }

        public void Dispose()
        {
            backOffice.Dispose();
        }

        /// <summary>
        /// A sale in the transaction file, in the previous record layout or today's.
        /// </summary>
        private void StoreSale(int traceAuditNumber, bool previousLayout)
        {
            // A previous-layout sale is written straight through the file store with the previous
            // record types; it carries no amount, quantities, price or UPC length, which is why
            // its upload has no UPCLength element.
            if (previousLayout)
            {
                UI.Model.Previous.Transaction old = new UI.Model.Previous.Transaction { CashierNumber = "1002", BIN = "610001", PAN = "6100010000012349", TransactionDate = DateTime.Now, TraceAuditNumber = traceAuditNumber };
                old.AddDetail(new UI.Model.Previous.TransactionDetail { ItemNumber = 4011, UPCPLU = 40112, ItemDescription = "BANANAS", CategoryCode = "19", SubcategoryCode = "000" });
                using (var store = new SimpleFileDB.ComplexEntityFileStore<UI.Model.Previous.Transaction, UI.Model.Previous.TransactionDetail>(FileSystemHelper.GetTransactionFileName(false)))
                {
                    store.Open(true);
                    store.Append(old);
                }
                return;
            }
            Transaction sale = new Transaction { CashierNumber = "1001", BIN = "610001", PAN = "6100010000012349", TransactionDate = DateTime.Now, TransactionAmount = 4.99m, TraceAuditNumber = traceAuditNumber };
            sale.AddDetail(new TransactionDetail { ItemNumber = 1234500001, PurchasedUnits = 1, PurchaseQuantity = 1, Price = 4.99m, UPCPLU = 12345000010, ItemDescription = "MILD CHEDDAR 16 OZ", CategoryCode = "02", SubcategoryCode = "101", UPCLength = 12 });
            repository.AppendTransaction(sale);
        }

        [Fact]
        public void SyncFillsTheRepositoryInSearchOrderAndUploadsTheStoredSales()
        {
            // After an upgrade the sales file holds the previous layout.
            StoreSale(12000001, true);
            // Marks the settings as upgraded so the sync reads the old-layout sales file; a
            // successful sync clears the flag.
            userSettings.ControlSettings.Upgraded = true;
            var steps = new System.Collections.Generic.List<string>();

            // Synchronize reports each step through the callback, and a second page of items in
            // the steps shows the items were fetched in pages.
            Assert.Equal("Synchronization completed", synchronizer.Synchronize(steps.Add));

            Assert.Contains("Items, page 2", steps);
            TerminalSettings settings = repository.CurrentTerminalSettings;
            Assert.Equal("CORNER MARKET", settings.StoreName);
            Assert.True(settings.TestKeys);
            Assert.InRange(settings.LastSynchronizationTime.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Equal("CORNER MARKET", repository.GetTerminalSettings().StoreName);
            // Fresh UserSettingsService instances show the flag and PIN were persisted, not only
            // changed in memory.
            Assert.False(new UserSettingsService().ControlSettings.Upgraded);
            Assert.Equal("1234", new UserSettingsService().SAMSettings.PIN);
            // A cashier is found only by number and password together; the wrong password gives
            // null.
            Assert.Equal("BOB JONES", repository.SearchCashier(new Cashier { CashierNumber = "1002", Password = "2222" }).Name);
            Assert.Null(repository.SearchCashier(new Cashier { CashierNumber = "1002", Password = "1111" }));

            // Both pages of items, stored by item number: the scanned code carries its check digit.
            foreach (string code in new[] { "40112", "016000000018", "049000000016", "028400000017" })
                Assert.NotNull(repository.SearchItem(code));
            Assert.Equal("BANANAS", repository.SearchItem("40112").Description);
            // Every message is found: the codes are stored in their own (culture) order.
            foreach (XElement code in XDocument.Load(Path.Combine(backOffice.Data, "messages.xml")).Descendants().Where(e => e.Name.LocalName == "Code"))
                Assert.Equal(code.Value, repository.SearchTerminalMessage(code.Value).Code);
            Assert.Equal("Insert the card", repository.SearchTerminalMessage("WSPI_CARD_ABSENT").Text);
            // The APL keeps one product's records together: the one valid on the date is picked.
            Assert.Equal("AMERICAN SLICES 16 OZ", repository.SearchAPLRecord("610001", "12345000034", DateTime.Today).ItemDescription);
            Assert.Equal("AMERICAN SLICES 12 OZ", repository.SearchAPLRecord("610001", "12345000034", new DateTime(2023, 6, 1)).ItemDescription);
            Assert.True(repository.SearchAPLRecord("610001", "40112", DateTime.Today).IsCVV);

            WICAuthority authority = repository.SearchWICAuthority("610001");
            Assert.Equal("000000012345678", authority.MerchantID);
            // The authority records which APL and HCL files the sync loaded last.
            Assert.Equal("610001.apl.xml", authority.LastAPLFile);
            Assert.Equal("610001.hcl.xml", authority.LastHCLFile);
            Assert.Equal("DOL", repository.SearchBENRecord(new BENRecord { CatSubcatCode = "19000" }, authority).BenefitUnit);
            // The card service's files, with the hot-card list where its settings say.
            string wspi = File.ReadAllText(FileSystemHelper.GetWSPIFileName(false));
            Assert.Contains("<Key Name=\"IRN\" Value=\"20200001\" />", wspi);
            Assert.Contains("<Key Name=\"ReaderName\" Value=\"ICC Terminal #: 1\" />", wspi);
            Assert.Contains("<Key Name=\"RootPath\" Value=\"" + FileSystemHelper.RepositoryPath + "\" />", wspi);
            Assert.Contains("6100010000099908", File.ReadAllText(Path.Combine(FileSystemHelper.RepositoryPath, "610001.xml")));
            Assert.True(File.Exists(Path.Combine(FileSystemHelper.RepositoryPath, "terminalphrases.xml")));

            // The sale went up and its file was rotated into the backups.
            string received = File.ReadAllText(backOffice.Received);
            // The received file gets one summary line per upload, with its transaction count.
            Assert.Contains("site 1001, terminal " + RENVIMEX.Core.GetDeviceID(false, true) + ": 1 transaction(s)", received);
            Assert.Contains("<TraceAuditNumber>12000001</TraceAuditNumber>", received);
            Assert.Contains("<ItemDescription>BANANAS</ItemDescription>", received);
            Assert.DoesNotContain("UPCLength", received);
            // After the upload the transaction file is empty and exactly one backup file exists.
            Assert.Empty(repository.ReadTransactions());
            Assert.Single(Directory.GetFiles(FileSystemHelper.BackupPath, "*_BKP.dat"));

            // A second sync: its sale is a second upload; without a benefit list from the back
            // office the terminal makes it from the APL.
            StoreSale(12000002, false);
            File.Delete(Path.Combine(backOffice.Data, "610001.ben.xml"));
            Assert.Equal("Synchronization completed", synchronizer.Synchronize(step => { }));
            received = File.ReadAllText(backOffice.Received);
            // Two summary lines show the server got a second upload added to the file, not a
            // rewrite of the first.
            Assert.Equal(2, received.Split('\n').Count(line => line.Contains("transaction(s)")));
            Assert.Contains("<TraceAuditNumber>12000002</TraceAuditNumber>", received);
            Assert.Contains("<UPCLength>12</UPCLength>", received);
            BENRecord cvv = repository.SearchBENRecord(new BENRecord { CatSubcatCode = "19000" }, repository.SearchWICAuthority("610001"));
            // The benefit list built from the APL describes the cash-value category and also holds
            // an entry for the current-layout sale's category, 02101.
            Assert.Equal("CASH VALUE BENEFIT", cvv.SubcategoryDescription);
            Assert.NotNull(repository.SearchBENRecord(new BENRecord { CatSubcatCode = "02101" }, repository.SearchWICAuthority("610001")));
        }

        [Fact]
        public void AFailedSyncLeavesTheTerminalsDataAsTheyWere()
        {
            // A first successful sync gives data and a sync time to compare against after the
            // failures.
            Assert.Equal("Synchronization completed", synchronizer.Synchronize(step => { }));
            DateTime synchronized = repository.GetTerminalSettings().LastSynchronizationTime.Value;
            StoreSale(12000003, false);
            userSettings.ControlSettings.Upgraded = true;

            // A description wider than the item record's field stops the sync.
            File.WriteAllText(Path.Combine(backOffice.Data, "items.xml"),
                File.ReadAllText(Path.Combine(backOffice.Data, "items.xml")).Replace("MILD CHEDDAR", "MILD CHEDDAR EXTRA AGED"));
            // The failed sync must leave the sale unsent, the upgrade flag set and the old item
            // description in place.
            Assert.StartsWith("Synchronization failed", synchronizer.Synchronize(step => { }));
            // No back office to reach.
            backOffice.Stop();
            string result = synchronizer.Synchronize(step => { });
            Assert.StartsWith("Synchronization failed", result);
            // The failure message also reports that the terminal's data are unchanged.
            Assert.Contains("unchanged", result);

            Assert.Equal(synchronized, repository.GetTerminalSettings().LastSynchronizationTime.Value);
            Assert.Equal("MILD CHEDDAR", repository.SearchItem("012345000010").Description);
            Assert.Equal(12000003, repository.ReadTransactions().Single().TraceAuditNumber);
            Assert.True(userSettings.ControlSettings.Upgraded);
            // Backup files may exist, but none may have content, since no transaction file was
            // rotated by a failed sync.
            Assert.DoesNotContain(Directory.GetFiles(FileSystemHelper.BackupPath, "*_BKP.dat"), f => new FileInfo(f).Length > 0);
        }
    }
}
