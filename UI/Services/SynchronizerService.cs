/*
 * Downloads the terminal's settings, cashiers, messages, items and, for each WIC authority, its
 * product, benefit and hot-card lists from the back office web service, and writes the card
 * service's configuration beside them. Every response passes through Checked, which turns a failed
 * authentication or service result into an exception. Any failure before the upload returns a
 * message and applies nothing. A failed upload keeps the sales and still applies the new data.
 * Copy moves values between the web service classes and the stored entities by property name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using OpenNETCF.IoC;
using SimpleFileDB;
using SyncLib.TerminalWebServices;
using UI.Helpers;
using UI.Model;

namespace UI.Services
{
    /// <summary>
    /// Synchronizes the terminal with the back office. What the back office sends is stored in the
    /// temporary repository, each file in the order its search needs; the stored sales go up; then
    /// the temporary repository replaces the main one. Until then the terminal's data stay as they
    /// were.
    /// </summary>
    public class SynchronizerService
    {
        /// <summary>
        /// Items a page, and bytes a page of a list file (APL, BEN, HCL).
        /// </summary>
        private const int PageSize = 10;
        /// <summary>
        /// Sent as MaxArraySize in every APL, BEN and HCL page request.
        /// </summary>
        private const int MaxArraySize = 2048;

        private RepositoryService repository;
        private UserSettingsService userSettings;

        private static ILog logger = LogManager.GetLogger(typeof(SynchronizerService));

        /// <summary>
        /// The IoC container builds this service and supplies both dependencies.
        /// </summary>
        [InjectionConstructor]
        public SynchronizerService([ServiceDependency] RepositoryService repository,
                                   [ServiceDependency] UserSettingsService userSettings)
        {
            this.repository = repository;
            this.userSettings = userSettings;
        }

        /// <summary>
        /// Runs a synchronization, telling progress each step; returns what to show of the result.
        /// </summary>
        public string Synchronize(Action<string> progress)
        {
            // The service address comes from the saved synchronization settings, and the terminal
            // is identified by the TerminalID in its preferences.
            TerminalSyncService service = new TerminalSyncService { Url = userSettings.SynchronizationSettings.ServiceUrl };
            TerminalData terminal = new TerminalData { SerialNumber = userSettings.PreferencesSettings.TerminalID };
            RepositoryService temp = repository.TemporaryRepository;
            TerminalSettingsResponse settings;
            try
            {
                // Erasing first means nothing left from an earlier, interrupted run mixes with
                // this one.
                temp.Erase();
                progress("Terminal settings");
                // settings is still used after this block: its SiteId goes up with the sales, and
                // its PIN goes to the SAM settings.
                settings = Checked(service.GetTerminalSettings(new BaseRequest { TerminalData = terminal }));
                TerminalSettings terminalSettings = Copy<TerminalSettings>(settings);
                // The service sends TestKeys as text, and Copy skips it because the types differ,
                // so it is set here.
                terminalSettings.TestKeys = "true".Equals(settings.TestKeys, StringComparison.OrdinalIgnoreCase);
                terminalSettings.LastSynchronizationTime = WindowsCE.DateTime.Now;
                temp.SetTerminalSettings(terminalSettings);
                // A null cashier list counts as none; the same holds for messages, items and
                // authorities below.
                foreach (CashierData cashier in settings.Cashiers ?? new CashierData[0])
                    temp.AppendCashier(Copy<Cashier>(cashier));
                // Needs the authorities from settings, so it runs once they are known.
                WriteCardServiceSettings(settings);

                progress("Terminal messages");
                TerminalMessageData[] messages = Checked(service.GetTerminalMessages(new BaseRequest { TerminalData = terminal })).TerminalMessages;
                // The messages are sorted by TerminalMessage's CompareTo before the bulk append.
                temp.BulkAppendTerminalMessages((messages ?? new TerminalMessageData[0]).Select(m => Copy<TerminalMessage>(m)).OrderBy(m => m));

                List<Item> items = new List<Item>();
                ItemsResponse page;
                int pageNumber = 0;
                // Pages are numbered from 1 and fetched until PageCount is reached, e.g. PageCount
                // 3 fetches pages 1, 2 and 3; a response without PageCount stops the loop after
                // the first page.
                do
                {
                    pageNumber++;
                    progress(string.Format("Items, page {0}", pageNumber));
                    page = Checked(service.GetItems(new ItemsRequest
                    {
                        TerminalData = terminal,
                        ItemsData = new ItemsData { PageNumber = pageNumber, PageNumberSpecified = true, PageSize = PageSize, PageSizeSpecified = true }
                    }));
                    // All pages are collected before sorting, so the stored file has one order
                    // across page boundaries.
                    items.AddRange((page.Items ?? new ItemData[0]).Select(i => Copy<Item>(i)));
                } while (page.PageCountSpecified && pageNumber < page.PageCount);
                temp.BulkAppendItem(items.OrderBy(i => i));

                foreach (WICAuthorityData authority in settings.WICAuthorities ?? new WICAuthorityData[0])
                {
                    string bin = authority.BIN;
                    // Parsed with the device culture; a BIN that is not a number throws, which
                    // ends the synchronization through the catch below.
                    decimal number = decimal.Parse(bin);
                    progress(string.Format("Product list of {0}", bin));
                    // Download calls this lambda once for each page number n it needs.
                    ListFile apl = Download(n => Checked(service.GetAPL(new APLRequest
                    {
                        TerminalData = terminal,
                        APLData = new APLData { BIN = number, BINSpecified = true, MaxArraySize = MaxArraySize, MaxArraySizeSpecified = true, PageNumber = n, PageNumberSpecified = true }
                    })).APLFile);
                    Store<APLRecord>(apl, FileSystemHelper.GetAPLFileName(bin, true));
                    progress(string.Format("Benefits of {0}", bin));
                    ListFile ben = Download(n => Checked(service.GetBEN(new BENRequest
                    {
                        TerminalData = terminal,
                        BENData = new BENData { BIN = number, BINSpecified = true, MaxArraySize = MaxArraySize, MaxArraySizeSpecified = true, PageNumber = n, PageNumberSpecified = true }
                    })).BENFile);
                    // Without a benefit list from the back office, the terminal makes it from the APL.
                    if (ben != null)
                        Store<BENRecord>(ben, FileSystemHelper.GetBENFileName(bin, true));
                    else
                        temp.IndexAPLFile(bin);
                    progress(string.Format("Hot cards of {0}", bin));
                    ListFile hcl = Download(n => Checked(service.GetHCL(new HCLRequest
                    {
                        TerminalData = terminal,
                        HCLData = new HCLData { BIN = number, BINSpecified = true, MaxArraySize = MaxArraySize, MaxArraySizeSpecified = true, PageNumber = n, PageNumberSpecified = true }
                    })).HCLFile);
                    // The card service's hot-card list of the BIN (wspi.xml's HotCardList RootPath).
                    if (hcl != null)
                        File.WriteAllBytes(Path.Combine(FileSystemHelper.TempRepositoryPath, bin + ".xml"), hcl.Content);

                    // Copy fills the authority from the service data, then the last file names are
                    // taken from the downloads, null where the back office sent no file.
                    WICAuthority wicAuthority = Copy<WICAuthority>(authority);
                    wicAuthority.LastAPLFile = apl == null ? null : apl.FileName;
                    wicAuthority.LastHCLFile = hcl == null ? null : hcl.FileName;
                    temp.AppendWICAuthority(wicAuthority);
                }
            }
            catch (Exception e)
            {
                // Every failure so far ends up here, before the stored sales are read or the
                // temporary data applied.
                logger.Error("Synchronization failed", e);
                return string.Format("Synchronization failed: {0}\nThe terminal's data are unchanged.", e.Message);
            }

            progress("Transactions");
            string result = "Synchronization completed";
            try
            {
                // After an upgrade the stored sales are still in the earlier layout, so the old
                // format reader is used.
                TransactionData[] sales = userSettings.ControlSettings.Upgraded
                    ? repository.ReadOldFormatTransactions().Select(t => ToData(t)).ToArray()
                    : repository.ReadTransactions().Select(t => ToData(t)).ToArray();
                // SiteId comes from the settings just downloaded.
                Checked(service.SendTransactions(new SendTransactionRequest { TerminalData = terminal, SiteId = settings.SiteId, SiteIdSpecified = true, Transactions = sales }));
                // The sales are deleted only after Checked accepts the response; if sending
                // throws, they stay.
                repository.DeleteTransactions();
                // The sales of the previous layout are gone: the sale jobs may run again.
                userSettings.ControlSettings.Upgraded = false;
                userSettings.ControlSettings.Save();
            }
            catch (Exception e)
            {
                logger.Error("Transactions not sent", e);
                // On failure the sales are preserved, and Upgraded stays set if it was, so the
                // next run reads them with the same reader.
                repository.PreserveTransactions();
                result = string.Format("Synchronization completed\nTransactions not sent: {0}", e.Message);
            }

            // Applied whether or not the sales went up, since every download succeeded by this
            // point.
            repository.ApplyTemporaryData();
            // The PIN the terminal presents to its SAM (WELBEZOTerminalHelper.DirectVerifyPin).
            if (!string.IsNullOrEmpty(settings.PIN))
            {
                // Only a non-empty PIN replaces the stored one; an empty one keeps the PIN already
                // saved.
                userSettings.SAMSettings.PIN = settings.PIN;
                userSettings.SAMSettings.Save();
            }
            return result;
        }

        /// <summary>
        /// A missing AuthenticationResult or ServiceResult counts as success. Authentication is
        /// checked first, so its message is the one thrown when both fail; a null message is
        /// replaced by a fixed text.
        /// </summary>
        private static T Checked<T>(T response) where T : BaseResponse
        {
            if (response.AuthenticationResult != null && !response.AuthenticationResult.Authenticated)
                throw new Exception(response.AuthenticationResult.Message ?? "Terminal not authorized");
            if (response.ServiceResult != null && !response.ServiceResult.Success)
                throw new Exception(response.ServiceResult.Message ?? "Back office error");
            return response;
        }

        /// <summary>
        /// Pages 1 to PageCount of a list file, joined; null when the back office has none.
        /// </summary>
        private static ListFile Download(Func<int, ListFile> page)
        {
            // Page 1 gives the page count, and a null file or a count of zero means there is no
            // list. E.g. with PageCount 3, page 1's bytes are written and pages 2 and 3 are
            // appended; the page 1 object then returns with the joined content and its own other
            // fields, such as FileName.
            ListFile file = page(1);
            if (file == null || file.PageCount == 0)
                return null;
            MemoryStream content = new MemoryStream();
            content.Write(file.Content, 0, file.Content.Length);
            for (int n = 2; n <= file.PageCount; n++)
            {
                byte[] more = page(n).Content;
                content.Write(more, 0, more.Length);
            }
            file.Content = content.ToArray();
            return file;
        }

        /// <summary>
        /// The records of an XML list file, stored in their own order; no file, no records.
        /// </summary>
        private static void Store<T>(ListFile file, string fileName) where T : SimpleFileDBEntity<T>, new()
        {
            // The joined content is read as one XML array of T, then sorted by T's CompareTo
            // before the records are appended.
            T[] records = file == null ? new T[0] : (T[])new XmlSerializer(typeof(T[])).Deserialize(new MemoryStream(file.Content));
            // using disposes the store after the last append.
            using (FileStore<T> store = new FileStore<T>(fileName))
            {
                store.Open(true);
                foreach (T record in records.OrderBy(r => r))
                    store.Append(record);
            }
        }

        /// <summary>
        /// The card service's settings (wspi.xml) from the shipped template: the back office's
        /// WIC authorities, PIN tries and timeout, the hot-card lists in the repository, and the
        /// terminal's SAM slot; its phrases and the hot-card list schema as shipped.
        /// </summary>
        private void WriteCardServiceSettings(TerminalSettingsResponse settings)
        {
            // File.Copy is called without overwrite, so neither file may already be in the
            // temporary folder.
            string program = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string name in new[] { "terminalphrases.xml", "hcl.xsd" })
                File.Copy(Path.Combine(program, name), Path.Combine(FileSystemHelper.TempRepositoryPath, name));

            XmlDocument wspi = new XmlDocument();
            wspi.Load(Path.Combine(program, "wspi.xml"));
            // Values the back office left out keep the template's keys.
            if (settings.MaxPINRetriesSpecified)
                SetKey(wspi, "MaxPinTries", settings.MaxPINRetries);
            if (settings.TerminalTimeoutSpecified)
                SetKey(wspi, "TerminalTimeOut", settings.TerminalTimeout);
            // Paths point at the main repository rather than the temporary one, since the file is
            // used after the temporary data replace the main data.
            SetKey(wspi, "RootPath", FileSystemHelper.RepositoryPath);
            SetKey(wspi, "FileSchemasPath", FileSystemHelper.RepositoryPath);
            // E.g. slot 2 gives "ICC Terminal #: 2".
            SetKey(wspi, "ReaderName", string.Format("ICC Terminal #: {0}", userSettings.SAMSettings.Slot));

            XmlNode authorities = wspi.SelectSingleNode("//Section[@Name='WICAuthorities']");
            // The template's authority entries are cleared, so only the back office's remain.
            authorities.InnerXml = "";
            foreach (WICAuthorityData authority in settings.WICAuthorities ?? new WICAuthorityData[0])
            {
                XmlNode node = authorities.AppendChild(wspi.CreateElement("Authority"));
                // Each name must be a property of WICAuthorityData; its value is written in
                // invariant form, with a null value as an empty string.
                foreach (string name in new[] { "Name", "BIN", "IRN", "TrainingCardPosition", "TrainingCardValue", "SAMSlot", "SAMVersion", "MinorVersion", "MajorVersion" })
                {
                    XmlElement key = (XmlElement)node.AppendChild(wspi.CreateElement("Key"));
                    key.SetAttribute("Name", name);
                    key.SetAttribute("Value", Convert.ToString(typeof(WICAuthorityData).GetProperty(name).GetValue(authority, null), CultureInfo.InvariantCulture));
                }
            }
            wspi.Save(FileSystemHelper.GetWSPIFileName(true));
        }

        /// <summary>
        /// Sets Value on the first Key with that Name anywhere in the document, in invariant form,
        /// e.g. 3 tries gives Value="3".
        /// </summary>
        private static void SetKey(XmlDocument wspi, string name, object value)
        {
            ((XmlElement)wspi.SelectSingleNode(string.Format("//Key[@Name='{0}']", name)))
                .SetAttribute("Value", Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Copies the sale's header into TransactionData and each of its lines into
        /// TransactionDetailData. Both stored layouts work, since only property names and types are
        /// matched.
        /// </summary>
        private static TransactionData ToData<T, C>(SimpleFileDBComplexEntity<T, C> sale) where C : SimpleFileDBEntity<C>, new()
        {
            TransactionData data = Copy<TransactionData>(sale);
            data.TransactionDetails = sale.Details.Select(d => Copy<TransactionDetailData>(d)).ToArray();
            return data;
        }

        /// <summary>
        /// A new T with the values of source's properties of the same name and type, each marked
        /// as sent (XxxSpecified) where T has such a flag.
        /// </summary>
        private static T Copy<T>(object source) where T : new()
        {
            T copy = new T();
            foreach (PropertyInfo to in typeof(T).GetProperties())
            {
                // A property is skipped when source has none of that name, when it has no setter,
                // or when the types differ; int and int? count as the same type.
                PropertyInfo from = source.GetType().GetProperty(to.Name);
                if (from == null || !to.CanWrite ||
                    (Nullable.GetUnderlyingType(to.PropertyType) ?? to.PropertyType) != (Nullable.GetUnderlyingType(from.PropertyType) ?? from.PropertyType))
                    continue;
                object value = from.GetValue(source, null);
                to.SetValue(copy, value, null);
                // The flag records whether the copied value was non-null, e.g. a copied decimal
                // SiteId sets SiteIdSpecified to true, while a null string sets its flag to false.
                PropertyInfo specified = typeof(T).GetProperty(to.Name + "Specified");
                if (specified != null)
                    specified.SetValue(copy, value != null, null);
            }
            return copy;
        }
    }
}
