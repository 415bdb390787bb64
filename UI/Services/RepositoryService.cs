/*
 * Stores and reads terminal data (settings, a timestamp, cashiers, WIC authorities, items, APL,
 * BEN and HCL records, terminal messages and transactions) in files accessed through SimpleFileDB
 * FileStore and ComplexEntityFileStore. Methods that touch a record file open a new store on a
 * path that FileSystemHelper gives for either the main or the temporary data set, and close it
 * before returning, so no store stays open between calls. A main instance lazily owns one
 * temporary instance; data can be loaded into that temporary set, and ApplyTemporaryData then
 * replaces the main folder with it. Transactions take a two-step path: SaveTempTransaction writes
 * one transaction to its own backup file, then ConfirmTransaction stamps it with a signature and
 * appends it to the main transaction file, or RollbackTransaction discards it. DeleteTransactions
 * rotates the main transaction file into the backup folder and prunes older backups by age.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SimpleFileDB;
using UI.Helpers;
using UI.Model;
using OpenNETCF.IoC;
using System.Collections;
using log4net;
using Previous = UI.Model.Previous;

namespace UI.Services
{
    /// <summary>
    /// One class serves both data sets; IsTemp decides which file names every helper property
    /// returns, so the same methods read and write either the main or the temporary files.
    /// </summary>
    public class RepositoryService
    {
        /// <summary>
        /// Cached copy of the settings, loaded at construction for the main instance only and
        /// replaced by SetTerminalSettings, UpdateTerminalSettings and ApplyTemporaryData.
        /// </summary>
        public TerminalSettings CurrentTerminalSettings { get; private set; }
        public string RootPath { get; private set; }
        public bool IsTemp { get; private set; }
        /// <summary>
        /// Lazily created by TemporaryRepository and reused afterwards, so a main instance has at
        /// most one temporary instance.
        /// </summary>
        private RepositoryService tempRepository;
        /// <summary>
        /// Only the public constructor assigns this, so the temporary instance built by the private
        /// constructor has it null and cannot run DeleteTransactions.
        /// </summary>
        private UserSettingsService userSettings;

        /// <summary>
        /// Marks the constructor that the OpenNETCF.IoC container calls, supplying the
        /// UserSettingsService dependency.
        /// </summary>
        [InjectionConstructorAttribute]
        public RepositoryService([ServiceDependency] UserSettingsService userSettings)
            : this(false)
        {
            this.userSettings = userSettings;
        }

        /// <summary>
        /// The temporary instance skips loading settings, so its CurrentTerminalSettings stays null
        /// until SetTerminalSettings or UpdateTerminalSettings is called on it.
        /// </summary>
        private RepositoryService(bool temp)
        {
            if (temp)
            {
                RootPath = FileSystemHelper.TempRepositoryPath;
            }
            else
            {
                RootPath = FileSystemHelper.RepositoryPath;
                // Runs before the public constructor body assigns userSettings, so loading
                // settings must not depend on that field.
                CurrentTerminalSettings = GetTerminalSettings();
            }
            IsTemp = temp;
        }

        /// <summary>
        /// These file-name members all pass IsTemp to FileSystemHelper; the per-BIN ones (BEN, APL,
        /// HCL) give a separate file for each authority BIN.
        /// </summary>
        private string TerminalSettingsFileName
        {
            get
            {
                return FileSystemHelper.GetTerminalSettingsFileName(IsTemp);
            }
        }

        private string TerminalTimestampFileName
        {
            get
            {
                return FileSystemHelper.GetTimeStampFileName(IsTemp);
            }
        }

        private string CashiersFileName
        {
            get
            {
                return FileSystemHelper.GetCashierFileName(IsTemp);
            }
        }

        private string GetBENFileName(string wicAuthorityBIN)
        {
            return FileSystemHelper.GetBENFileName(wicAuthorityBIN, IsTemp);
        }

        private string GetAPLFileName(string wicAuthorityBIN)
        {
            return FileSystemHelper.GetAPLFileName(wicAuthorityBIN, IsTemp);
        }

        private string WICAuthorityFileName
        {
            get
            {
                return FileSystemHelper.GetWICAuthoritiesFileName(IsTemp);
            }
        }

        private string ItemsFileName
        {
            get
            {
                return FileSystemHelper.GetItemsFileName(IsTemp);
            }
        }

        private string TerminalMessagesFileName
        {
            get { return FileSystemHelper.GetTerminalMessagesFileName(IsTemp); }
        }

        private string GetHCLFileName(string bin)
        {
            return FileSystemHelper.GetHCLFileName(bin, IsTemp);
        }

        private string TransactionsFileName
        {
            get { return FileSystemHelper.GetTransactionFileName(IsTemp); }
        }

        /// <summary>
        /// Accessing this from the main instance creates the temporary instance on first use; later
        /// calls return the same object.
        /// </summary>
        public RepositoryService TemporaryRepository
        {
            get
            {
                if (IsTemp)
                {
                    throw new Exception("A temporary repository cannot contain a nested temporary repository");
                }

                if (tempRepository == null)
                {
                    tempRepository = new RepositoryService(true);
                }

                return tempRepository;
            }
        }

        /// <summary>
        /// Which folder is recreated depends only on IsTemp; what happens to files already in it is
        /// decided by FileSystemHelper.CreateDataFolder.
        /// </summary>
        public void Erase()
        {
            FileSystemHelper.CreateDataFolder(IsTemp);
        }

        /// <summary>
        /// Appends rather than overwriting. GetTerminalSettings reads only record 0, so on a file
        /// that already holds settings the new value is cached here but is not what a later
        /// GetTerminalSettings returns; UpdateTerminalSettings overwrites record 0.
        /// </summary>
        public void SetTerminalSettings(TerminalSettings terminalSettings)
        {
            var settingsDb = new FileStore<TerminalSettings>(TerminalSettingsFileName);
            try
            {
                settingsDb.Open();
                settingsDb.Append(terminalSettings);
                // The cache changes only after Append returns, so a failed write leaves the
                // previous cached settings in place.
                CurrentTerminalSettings = terminalSettings;
            }
            finally
            {
                // Close is skipped when Open failed, so the original exception from Open is the
                // one that propagates.
                if (settingsDb.IsOpen)
                    settingsDb.Close();
            }
        }

        /// <summary>
        /// Returns whatever the store gives for record 0 on an empty file; this method adds no null
        /// check of its own.
        /// </summary>
        public TerminalSettings GetTerminalSettings()
        {
            var settingsDb = new FileStore<TerminalSettings>(TerminalSettingsFileName);
            try
            {
                settingsDb.Open();
                return settingsDb.Read(0);
            }
            finally
            {
                if (settingsDb.IsOpen)
                    settingsDb.Close();
            }
        }

        /// <summary>
        /// Overwrites record 0 in place, keeping a single settings record in the file.
        /// </summary>
        public void UpdateTerminalSettings(TerminalSettings terminalSettings)
        {
            var store = new FileStore<TerminalSettings>(TerminalSettingsFileName);
            try
            {
                store.Open();
                store.UpdateRecord(0, terminalSettings);
                CurrentTerminalSettings = terminalSettings;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        public void AppendCashier(Cashier cashier)
        {
            var store = new FileStore<Cashier>(CashiersFileName);
            try
            {
                store.Open();
                store.Append(cashier);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        public void AppendWICAuthority(WICAuthority wa)
        {
            var store = new FileStore<WICAuthority>(WICAuthorityFileName);
            try
            {
                store.Open();
                store.Append(wa);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        public void AppendItem(Item item)
        {
            var store = new FileStore<Item>(ItemsFileName);
            try
            {
                store.Open();
                store.Append(item);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Opens the store once for the whole sequence rather than once per item as AppendItem
        /// would.
        /// </summary>
        public void BulkAppendItem(IEnumerable<Item> items)
        {
            var store = new FileStore<Item>(ItemsFileName);
            try
            {
                store.Open();
                foreach (var item in items)
                {
                    store.Append(item);
                }
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Writes messages in the order given. SearchTerminalMessage uses a binary search, so the
        /// caller must supply them in TerminalMessage's comparison order.
        /// </summary>
        public void BulkAppendTerminalMessages(IEnumerable<TerminalMessage> messages)
        {
            var store = new FileStore<TerminalMessage>(TerminalMessagesFileName);
            try
            {
                store.Open();
                foreach (var m in messages)
                {
                    store.Append(m);
                }
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }
        
        /// <summary>
        /// Builds a probe record holding only the code, which the store compares against stored
        /// records.
        /// </summary>
        public TerminalMessage SearchTerminalMessage(string messageCode)
        {
            var searchMessage = new TerminalMessage { Code = messageCode };

            var store = new FileStore<TerminalMessage>(TerminalMessagesFileName);
            try
            {
                store.Open();
                return store.BinarySearch(searchMessage);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Uses Search rather than BinarySearch, so the authority file is not required to be
        /// sorted.
        /// </summary>
        public WICAuthority SearchWICAuthority(string bin)
        {
            var searchWicAuthority = new WICAuthority { BIN = bin };

            var store = new FileStore<WICAuthority>(WICAuthorityFileName);
            try
            {
                store.Open();
                return store.Search(searchWicAuthority);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Reads records by index from 0 until the store returns null or an empty record; an empty
        /// record in the middle therefore ends the list early.
        /// </summary>
        public IList<WICAuthority> GetWICAuthorities()
        {
            var store = new FileStore<WICAuthority>(WICAuthorityFileName);
            try
            {
                store.Open();
                var was = new List<WICAuthority>();
                WICAuthority wa = null;
                var i = 0;
                while ((wa = store.Read(i)) != null && !wa.IsEmpty)
                {
                    was.Add(wa);
                    i++;
                }

                return was;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// The caller supplies the probe Cashier, so which fields take part in the match is decided
        /// by Cashier's comparison.
        /// </summary>
        public Cashier SearchCashier(Cashier cashier)
        {
            var store = new FileStore<Cashier>(CashiersFileName);
            try
            {
                store.Open();
                return store.Search(cashier);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Reads from the BEN file of the authority's BIN, which IndexAPLFile writes in ascending
        /// key order so that a binary search works.
        /// </summary>
        public BENRecord SearchBENRecord(BENRecord ben, WICAuthority wa)
        {
            var store = new FileStore<BENRecord>(GetBENFileName(wa.BIN));
            try
            {
                store.Open(false);
                return store.BinarySearch(ben);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// The probe carries only the PAN; the HCL file for the given BIN must be sorted by that
        /// field for BinarySearch to find it.
        /// </summary>
        public HCLRecord SearchHCLRecord(string bin, string pan)
        {
            var hclRecord = new HCLRecord { PAN = pan };

            var store = new FileStore<HCLRecord>(GetHCLFileName(bin));
            try
            {
                store.Open(false);
                return store.BinarySearch(hclRecord);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }
        
        //Finding item on APL using upc plu
        public APLRecord SearchAPLRecord(string bin, string upcplu, DateTime transactionDate)
        {
            // A null or empty code returns null without opening the store; any other non-numeric
            // text makes Decimal.Parse throw.
            if (String.IsNullOrEmpty(upcplu)) return null;

            var aplRecord = new APLRecord { UPCPLU = Decimal.Parse(upcplu) };

            var store = new FileStore<APLRecord>(GetAPLFileName(bin));
            try
            {
                store.Open(false);

                // Binary search lands on any one of the records sharing this UPC/PLU; the loops
                // below collect its neighbours that compare equal.
                APLRecord sr = store.BinarySearch(aplRecord);
                // An empty record is returned as it is, not turned into null, so callers may need
                // to check IsEmpty.
                if (sr == null || sr.IsEmpty) return sr;

                var resultList = new List<APLRecord> { sr };

                // LastIndex is taken as the position where the binary search found its match.
                long mid = store.LastIndex;
                // Walks backwards from the record before the match and stops at the first one that
                // compares differently or at index 0.
                for (long i = mid; i > 0; i--)
                {
                    var entry = store.Read(i - 1);
                    if (entry.CompareTo(sr) != 0) break;
                    resultList.Add(entry);
                }

                // Walks forwards from the record after the match up to the end of the store, again
                // stopping at the first one that compares differently.
                for (long i = mid + 1; i < store.Count(); i++)
                {
                    var entry = store.Read(i);
                    if (entry.CompareTo(sr) != 0) break;
                    resultList.Add(entry);
                }

                // The list is in the order: match, then earlier records in reverse, then later
                // ones. Records with a broadband item are tried first, and the first whose date
                // window holds the transaction day wins. Both bounds are inclusive and compared by
                // date only. Example: a broadband record that ended yesterday is skipped, and a
                // non-broadband record with no dates is returned by the next loop.
                foreach(var item in resultList.Where(r=>r.HasBroadbandItem))
                {
                    if (item.StartDate != null && item.StartDate.Value.Date > transactionDate.Date)
                        continue;
                    if (item.EndDate != null && item.EndDate.Value.Date < transactionDate.Date)
                        continue;
                    return item;
                }

                foreach(var item in resultList.Where(r=>!r.HasBroadbandItem))
                {
                    if (item.StartDate != null && item.StartDate.Value.Date > transactionDate.Date)
                        continue;
                    if (item.EndDate != null && item.EndDate.Value.Date < transactionDate.Date)
                        continue;
                    return item;
                }

                // Records exist for the code, but none is valid on the transaction date.
                return null;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }
        
        //Finding item using Item number
        public Item SearchItem(string upcplu)
        {
            // The remaining digits are parsed as a decimal, so leading zeros are dropped. A
            // one-character code leaves an empty string for Decimal.Parse, an empty one makes
            // Substring throw, and null throws before any parsing.
            var item = new Item { ItemNumber = Decimal.Parse(upcplu.Substring(0, upcplu.Length - 1)) }; //The last character is the check digit so remove it

            var store = new FileStore<Item>(ItemsFileName);
            try
            {
                store.Open(false);
                return store.BinarySearch(item);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Returns the single stored timestamp at record 0, in the same way GetTerminalSettings
        /// does.
        /// </summary>
        public TerminalTimestamp GetTerminalTimeStamp()
        {
            var store = new FileStore<TerminalTimestamp>(TerminalTimestampFileName);
            try
            {
                store.Open();
                return store.Read(0);
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Keeps the file at one record: it appends when record 0 is missing or empty and
        /// overwrites record 0 otherwise.
        /// </summary>
        public void SaveOrUpdateTerminalTimeStamp(TerminalTimestamp terminalTimestamp)
        {
            var store = new FileStore<TerminalTimestamp>(TerminalTimestampFileName);
            try
            {
                store.Open();
                TerminalTimestamp ts = store.Read(0);

                if (ts == null || ts.IsEmpty)
                {
                    store.Append(terminalTimestamp);
                }
                else
                {
                    store.UpdateRecord(0, terminalTimestamp);
                }
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Errors are logged to the transaction log and then rethrown, so callers still see the
        /// failure.
        /// </summary>
        public void AppendTransaction(Transaction transaction)
        {
            trxLogger.InfoFormat("Append tfile: {0}", TransactionsFileName);
            var store = new ComplexEntityFileStore<Transaction, TransactionDetail>(TransactionsFileName);
            try
            {
                store.Open();
                trxLogger.Info(transaction);
                store.Append(transaction);
            }
            catch(Exception e)
            {
                trxLogger.Error(e);
                throw e;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Stops at the first index for which the store returns null; unlike GetWICAuthorities,
        /// empty records are not checked.
        /// </summary>
        public IEnumerable<Transaction> ReadTransactions()
        {
            var store = new ComplexEntityFileStore<Transaction, TransactionDetail>(TransactionsFileName);
            try
            {
                var records = new List<Transaction>();

                Transaction transaction = null;
                long i = 0;
                store.Open();
                // The count logged afterwards is the number of records read.
                while ((transaction = store.Read(i)) != null)
                {
                    records.Add(transaction);
                    i++;
                }
                trxLogger.InfoFormat("ReadTransactions - Count: {0}", i);
                return records;
            }
            catch (Exception e)
            {
                trxLogger.Error(e);
                throw e;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Reads the same transaction file with the record layout from the Previous model
        /// namespace.
        /// </summary>
        public IEnumerable<Previous.Transaction> ReadOldFormatTransactions()
        {
            var store = new ComplexEntityFileStore<Previous.Transaction, Previous.TransactionDetail>(TransactionsFileName);
            try
            {
                var records = new List<Previous.Transaction>();

                Previous.Transaction transaction = null;
                long i = 0;
                store.Open();
                while ((transaction = store.Read(i)) != null)
                {
                    records.Add(transaction);
                    i++;
                }
                trxLogger.InfoFormat("ReadTransactions - Count: {0}", i);
                return records;
            }
            catch (Exception e)
            {
                trxLogger.Error(e);
                throw e;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
        }

        /// <summary>
        /// Writes a single transaction to its own file in the backup folder. The returned value is
        /// the bare file name, which ConfirmTransaction and RollbackTransaction combine with
        /// BackupPath again.
        /// </summary>
        public string SaveTempTransaction(Transaction transaction)
        {
            // The name is the timestamp followed by an unpadded millisecond value, so 5 ms and 50
            // ms give names of different lengths. The two parts come from separate reads of the
            // clock. The name does not end in _BKP.dat, so DeleteTransactions does not prune these
            // files.
            string fileName = string.Format("{0}{1}.dat", WindowsCE.DateTime.Now.ToString("yyyyddMMHHmmss"), WindowsCE.DateTime.Now.Millisecond);
            string tempFileName = Path.Combine(FileSystemHelper.BackupPath, fileName);
            trxLogger.InfoFormat("fname: {0}", tempFileName);
            var store = new ComplexEntityFileStore<Transaction, TransactionDetail>(tempFileName);
            try
            {
                store.Open();
                trxLogger.Info(transaction);
                store.Append(transaction);
            }
            catch (Exception e)
            {
                trxLogger.Error(e);
                throw e;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }

            // The name is returned only after the write succeeded; on failure the exception
            // propagates instead.
            return fileName;
        }

        /// <summary>
        /// Expects a file made by SaveTempTransaction. Only record 0 is read, and the signature is
        /// stored in its ICC field.
        /// </summary>
        public void ConfirmTransaction(string signature, string fileName)
        {
            var fullPath = Path.Combine(FileSystemHelper.BackupPath, fileName);
            Transaction transaction = null;
            var store = new ComplexEntityFileStore<Transaction, TransactionDetail>(fullPath);
            trxLogger.InfoFormat("Confirm ffile: {0}", fullPath);
            try
            {
                store.Open();
                // If record 0 comes back null, setting ICC throws inside this try, and the error
                // is logged and rethrown.
                transaction = store.Read(0);
                transaction.ICC = signature;
            }
            catch (Exception e)
            {
                trxLogger.Error(e);
                throw e;
            }
            finally
            {
                if (store.IsOpen)
                    store.Close();
            }
            // The temporary file is deleted only after the append returns, so if appending fails
            // the saved transaction stays on disk.
            AppendTransaction(transaction);
            File.Delete(fullPath);
        }

        /// <summary>
        /// Discards a transaction saved by SaveTempTransaction without moving it to the main
        /// transaction file.
        /// </summary>
        public void RollbackTransaction(string fileName)
        {
            var fullPath = Path.Combine(FileSystemHelper.BackupPath, fileName);
            trxLogger.InfoFormat("roll: {0}", fullPath);
            File.Delete(fullPath);
        }

        /// <summary>
        /// Moves the main transaction file to the temporary set's transaction file name, so the
        /// transactions survive ApplyTemporaryData replacing the main folder. File.Move fails if
        /// the destination already exists.
        /// </summary>
        public void PreserveTransactions()
        {
            if (File.Exists(TransactionsFileName))
            {
                trxLogger.InfoFormat("Preserve {0} - {1}", TransactionsFileName, TemporaryRepository.TransactionsFileName);
                File.Move(TransactionsFileName, TemporaryRepository.TransactionsFileName);
            }
        }

        /// <summary>
        /// Needs userSettings, so it must be called on the main instance.
        /// </summary>
        public void DeleteTransactions()
        {
            var fileNames = new List<FileInfo>();
            // Lists the rotated backups only, going by the _BKP.dat suffix that this method adds
            // below.
            foreach(var f in Directory.GetFiles(FileSystemHelper.BackupPath,"*_BKP.dat"))
            {
                trxLogger.InfoFormat("del file: {0}", f);
                fileNames.Add(new FileInfo(f));
            }
            
            // The cutoff is now minus TrxKeepDays days, compared with file creation time. With
            // TrxKeepDays 7, a backup created 8 days ago is deleted and one created 6 days ago is
            // kept. Pruning runs before this call's own rotation.
            fileNames.Where(f => f.CreationTime < WindowsCE.DateTime.Now.AddDays(userSettings.SynchronizationSettings.TrxKeepDays * -1))
                .ForEach(fd => File.Delete(fd.FullName));

            // The current transaction file is moved into the backup folder under a timestamped
            // _BKP.dat name, so later calls prune it once it ages past the limit.
            if (File.Exists(TransactionsFileName))
            {
                var backupFileName = Path.Combine(FileSystemHelper.BackupPath, String.Format("{0}{1}_BKP.dat", WindowsCE.DateTime.Now.ToString("yyyyddMMHHmmss"), WindowsCE.DateTime.Now.Millisecond));
                trxLogger.InfoFormat("move file: {0} to {1}", TransactionsFileName, backupFileName);
                File.Move(TransactionsFileName, backupFileName);
                // Checks the move by testing for the destination and reports a missing file as an
                // exception.
                if (!File.Exists(backupFileName))
                {
                    trxLogger.ErrorFormat("{0} does not exists", backupFileName);
                    throw new Exception("FileSystem error");
                }
            }
        }

        /// <summary>
        /// Builds the BEN file for one authority from its APL file: one BEN record per
        /// category+subcategory pair. Each takes its descriptions and benefit unit from a chosen
        /// APL record. Both stores stay open across the whole pass because APL records are read by
        /// index twice.
        /// </summary>
        public void IndexAPLFile(string wicAuthorityBIN)
        {
            var aplStore = new FileStore<APLRecord>(GetAPLFileName(wicAuthorityBIN));
            var benStore = new FileStore<BENRecord>(GetBENFileName(wicAuthorityBIN));

            long i = 0;

            try
            {
                aplStore.Open();
                benStore.Open();

                // Maps each category+subcategory key to the index of the APL record chosen for it.
                var catSubcat = new Dictionary<string, long>();
                var aCount = aplStore.Count();

                APLRecord apl = null;
                APLRecord previous = null;
                bool setter;

                for (; i < aCount; i++)
                {
                    setter = true;
                    previous = apl;
                    apl = aplStore.Read(i);
                    // A record is chosen unconditionally when it is the first, or when it differs
                    // from the previous record in comparison key, category or subcategory. When it
                    // repeats the previous record on all three, it is chosen only if today falls
                    // in its date window.
                    if (previous == null || previous.CompareTo(apl) != 0 || !previous.CategoryCode.Equals(apl.CategoryCode) || !previous.SubcategoryCode.Equals(apl.SubcategoryCode))
                    {
                        setter = true;
                    }
                    else
                    {
                        // Both bounds are inclusive, as in the item lookup: a record starting
                        // today is inside the window.
                        if ((apl.StartDate != null && apl.StartDate.Value > WindowsCE.DateTime.Now.Date) || (apl.EndDate != null && apl.EndDate.Value < WindowsCE.DateTime.Now.Date))
                        {
                            setter = false;
                        }
                        else
                        {
                            setter = true;
                        }
                    }

                    // Example: records 0, 1 and 2 share key K; record 1 repeats record 0 but has
                    // expired, and record 2 differs from record 1. K maps to 0, stays 0 at record
                    // 1, then becomes 2.
                    var key = String.Format("{0}{1}", apl.CategoryCode, apl.SubcategoryCode);
                    if (!catSubcat.ContainsKey(key))
                    {
                        catSubcat.Add(key, i);
                    }
                    else
                    {
                        // A record that is not chosen leaves the earlier index in place, so an
                        // expired duplicate never replaces a usable record.
                        if (setter)
                            catSubcat[key] = i;
                    }
                }

                // Keys are appended in sorted order, which SearchBENRecord's binary search depends
                // on.
                foreach (var key in catSubcat.Keys.OrderBy(r => r))
                {
                    apl = aplStore.Read(catSubcat[key]);
                    var benRecord = new BENRecord
                    {
                        CatSubcatCode = key,
                        CategoryDescription = apl.CategoryDescription,
                        SubcategoryDescription = apl.SubcategoryDescription,
                        BenefitUnit = apl.BenefitUnit
                    };

                    benStore.Append(benRecord);
                }
            }
            finally
            {
                aplStore.Close();
                benStore.Close();
            }
        }

        /// <summary>
        /// Only the main instance can do this, because it replaces its own folder with the
        /// temporary one.
        /// </summary>
        public void ApplyTemporaryData()
        {
            if (IsTemp)
            {
                throw new Exception("Temporary repository can not be applied to main repository. Use main repository instead");
            }
            string currentRepository = RootPath;
            // Reading TemporaryRepository here also ensures tempRepository exists before its
            // settings are copied below.
            string temporaryRepository = TemporaryRepository.RootPath;

            // The main folder is deleted only when a temporary folder exists to replace it; with
            // no temporary folder, the main data is left untouched.
            if (Directory.Exists(currentRepository) && Directory.Exists(temporaryRepository))
            {
                // The main timestamp, if any, is copied into the temporary set before the main
                // folder is deleted. Reversing these steps would lose it.
                if (GetTerminalTimeStamp() != null)
                    TemporaryRepository.SaveOrUpdateTerminalTimeStamp(GetTerminalTimeStamp());
                // Recursive delete removes the whole main folder, including any transaction file
                // that PreserveTransactions did not move out.
                Directory.Delete(currentRepository, true);
            }

            // If the main folder was missing, the temporary folder is simply moved into its place.
            if (Directory.Exists(temporaryRepository))
            {
                Directory.Move(temporaryRepository, currentRepository);
            }
            // Takes the temporary instance's cached settings, which are null unless
            // SetTerminalSettings or UpdateTerminalSettings was called on it. The temporary
            // instance is kept and still points at the temporary path.
            CurrentTerminalSettings = tempRepository.CurrentTerminalSettings;
            // Runs on every call, including when no folder was moved.
            FileSystemHelper.HideFiles();
        }

        /// <summary>
        /// Static, so every instance writes to the same log named Transactions.
        /// </summary>
        private static ILog trxLogger = LogManager.GetLogger("Transactions");
    }
}
