/*
 * Keeps the state of one WIC card session in a single shared object. OpenSession builds a
 * WicReader on a card and authenticates it. The Read methods load card data into cached fields,
 * and the write methods change the card through the same reader. Each card read or write first
 * raises BeforeCardAction. In PROCESSING_MODE.TRAINING, writes to the card are skipped or done
 * only in memory, while reads still go to the card.
 */
using System;
using SCReaderCE;
using WICReaderCE;
using SAMCE;
using WICReaderCE.WICFiles;
using log4net;

namespace RentaRa.WSPI
{
    internal class Session
    {
        static ILog log = LogManager.GetLogger(typeof(WSPIService));
        private static Session instance;
        public event Action<WicCardAction> BeforeCardAction;
        public byte[] PAN{get; private set;}
        private WICReaderCE.WICFiles.FoodPackageAccess fpAccessFile;
        private WICReaderCE.WICFiles.FoodPackages foodPackageFile;
        public DateTime SessionDate { get; set; }
        public DateTime BenefitsDate { get; set; }
        private DateTime referenceDate;
        private short minorVersion;
        private short majorVersion;
       
        public WicReader WicReader { get; private set; }
        public byte PinRetryCounter { get; private set; }
        private PROCESSING_MODE processingMode;

        public Transaction CurrentTransaction { get; private set; }
        

        public byte[] ApplicationData { get; private set; }

        public int CTC { get; private set; }

        public bool Authenticated { get; set; }

        public Settings.WicAuthority WicAuthority { get; set; }
        private Session()
        {
        }

        /// <summary>
        /// Creates the Session on first access and returns that same object on every later access.
        /// </summary>
        public static Session Instance
        {
            get 
            {
                if (instance == null)
                    instance = new Session();
                return instance; 
            }
        }

        /// <summary>
        /// CloseSession runs first so that no cached file, counter or transaction from an earlier
        /// card carries into the new session.
        /// </summary>
        public void OpenSession(ICard card, 
                                IAuthentication wicAuthenticationMethod ,
                                DateTime sessionDate, 
                                PROCESSING_MODE processingMode)
        {
            CloseSession();
            WicReader = new WicReader(card);
            SessionDate = sessionDate;
            this.processingMode = processingMode;
            WicReader.OpenSession(wicAuthenticationMethod);
        }

        /// <summary>
        /// Resets per-card state and sets CTC to -1, which marks it as not yet read. The reader is
        /// closed only when it is open, so this can run before any session exists. SessionDate,
        /// BenefitsDate, PAN, the reference date and the versions keep their values.
        /// </summary>
        public void CloseSession()
        {
            Authenticated = false;
            fpAccessFile = null;
            foodPackageFile = null;
            PinRetryCounter = 0;
            CTC = -1;
            WicAuthority = null;
            ApplicationData = null;
            CurrentTransaction = null;
            if (WicReader != null && WicReader.IsOpen)
                WicReader.CloseSession(false);
        }

        public enum WicCardAction
        {
            READING,
            WRITING
        }

        public short MinorVersion
        {
            get { return minorVersion; }
        }

        public short MajorVersion
        {
            get { return majorVersion; }
        }

        public DateTime ReferenceDate
        {
            get { return referenceDate; }

        }


        /// <summary>
        /// Reads the access file from the card on first use and then reuses the cached object until
        /// CloseSession clears it.
        /// </summary>
        public WICReaderCE.WICFiles.FoodPackageAccess FoodPackageAccess
        {
            get 
            {
                if (fpAccessFile == null)
                {
                    SendCardActionEvent(WicCardAction.READING);
                    fpAccessFile = new WICReaderCE.WICFiles.FoodPackageAccess(WicReader);
                    fpAccessFile.Read();
                }
                return fpAccessFile;
            }
        }

        public bool IsOpen
        {
            get { return WicReader != null && WicReader.IsOpen; }
        }

        public WICReaderCE.WICFiles.FoodPackages FoodPackageFile
        {
            get
            {
                return foodPackageFile;
            }
        }

        internal bool TransactionExists(string tr_key)
        {
            return CurrentTransaction != null && CurrentTransaction.Key.Equals(tr_key);
        }


        /// <summary>
        /// Outside training mode, the counter is always reloaded from the card. In training mode it
        /// is read only while CTC is still -1, so the in-memory increments from IncrementCTC are
        /// not replaced by the unchanged card value.
        /// </summary>
        internal void ReadCTC()
        {
            if (CTC < 0 || this.processingMode != PROCESSING_MODE.TRAINING)
                CTC = WicReader.CTC;
        }

        /// <summary>
        /// The key is the current time as 17 digits in "ddMMyyyyhhmmssfff" format, followed by the
        /// record number. The new transaction replaces any current one.
        /// </summary>
        internal string NewTransaction(WICReaderCE.WICFiles.FoodPackagesRecord record)
        {
            string key = WindowsCE.DateTime.Now.ToString("ddMMyyyyhhmmssfff") + record.RecordNumber;
            this.CurrentTransaction = new Transaction(key, record);
            return key;
        }

        internal void IncrementPINRetryCounter()
        {
            PinRetryCounter++;
        }

        /// <summary>
        /// An empty version string is treated as "0" before conversion, so an empty minor version
        /// gives 0 and "3" gives 3.
        /// </summary>
        internal void ReadAdministrativeInformation()
        {
            SendCardActionEvent(WicCardAction.READING);
            this.referenceDate = WicReader.ReferenceDate;
            this.minorVersion = Convert.ToInt16(WicReader.MinorVersion.Equals(string.Empty) ? "0":WicReader.MinorVersion);
            this.majorVersion = Convert.ToInt16(WicReader.MajorVersion.Equals(string.Empty) ? "0":WicReader.MajorVersion);
        }

        internal void ReadFoodPackage()
        {
            SendCardActionEvent(WicCardAction.READING);
            foodPackageFile =  new WICReaderCE.WICFiles.FoodPackages(WicReader);
            foodPackageFile.Read();
        }

        internal void ReadApplicationData()
        {
            log.Debug("ReadApplicationData: Select MF file.");
            WicReader.SelectFile(FILEID.MF);
            log.Debug("ReadApplicationData: Select EFCARDSC file.");
            WicReader.SelectFile(FILEID.EF_CARD_SC);
            log.Debug("ReadApplicationData: Read Application Data");
            ApplicationData = WicReader.GetApplicationData();
        }


        internal void ReadPAN()
        {
            PAN = WicReader.PAN;
        }

        /// <summary>
        /// On a real card, the counter is incremented on the card and read back. In training mode,
        /// only the local value rises, for example from 5 to 6, and the card is left unchanged.
        /// </summary>
        internal void IncrementCTC()
        {

            if (this.processingMode != PROCESSING_MODE.TRAINING)
            {
                this.SendCardActionEvent(WicCardAction.WRITING);
                WicReader.IncrementCTC();
                CTC = WicReader.CTC;
            }
            else
                CTC += 1;
            
        }

        /// <summary>
        /// Raises the WRITING event in every mode, but the record is written to the card only
        /// outside training mode.
        /// </summary>
        internal void UpdateFoodPackageRecord(WICReaderCE.WICFiles.FoodPackagesRecord record)
        {
            this.SendCardActionEvent(WicCardAction.WRITING);
            if (this.processingMode != PROCESSING_MODE.TRAINING)
            {
                record.Update();
            }
        }

        /// <summary>
        /// Locks the card only when the grocer status date equals the card reference date and no
        /// grocer status reason is set yet, so an existing reason is never overwritten. The status
        /// byte is turned into text by Utils.ByteArrayToHexString, and that text is parsed as a
        /// decimal ushort. Any exception in these steps is logged and not passed on to the caller.
        /// </summary>
        internal void LockCard(STATUS_CHANGE_CODE status)
        {
            try
            {
                if (FoodPackageAccess.GrocerStatusDate == WicReader.ReferenceDate
                    && FoodPackageAccess.GrocerStatusReason == 0)
                {
                    SendCardActionEvent(WicCardAction.WRITING);
                    FoodPackageAccess.GrocerStatusReason = ushort.Parse(Utils.ByteArrayToHexString(new byte[] { (byte)status }));
                    FoodPackageAccess.GrocerStatusDate = WindowsCE.DateTime.Now;
                    if (this.processingMode != PROCESSING_MODE.TRAINING)
                    {
                        FoodPackageAccess.Update();
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("LockCard error",e);
            }
        }
        
        /// <summary>
        /// The hot card date and the reason "255" are set on the cached access file in every mode.
        /// They are written to the card only outside training mode.
        /// </summary>
        internal void HotCard(DateTime hotCardDate)
        {
            SendCardActionEvent(WicCardAction.WRITING);
            FoodPackageAccess.HotCardDate = hotCardDate;
            FoodPackageAccess.HotCardReason = "255";
            if (this.processingMode != PROCESSING_MODE.TRAINING)
            {
                FoodPackageAccess.Update();
            }
        }

        /// <summary>
        /// Needs ReadFoodPackage to have run first. The card is updated only when updateCard is
        /// true and the mode is not training.
        /// </summary>
        internal void UncheckDataRecoveryFlag(bool updateCard)
        {
            SendCardActionEvent(WicCardAction.WRITING);
            FoodPackageFile.UncheckDataRecoveryFlag(updateCard && this.processingMode != PROCESSING_MODE.TRAINING);
        }

        private void SendCardActionEvent(WicCardAction action)
        {
            if (this.BeforeCardAction != null)
                BeforeCardAction(action);
        }

        /// <summary>
        /// Opens a new reader on the new card without clearing session state. It then points the
        /// cached file objects at that reader, so their loaded data is kept and later updates go to
        /// the new card.
        /// </summary>
        internal void Reconnect(ICard card, IAuthentication wicAuthenticationMethod)
        {
            WicReader = new WicReader(card);
            WicReader.OpenSession(wicAuthenticationMethod);
            
            if (fpAccessFile != null)
                fpAccessFile.WICReader = WicReader;

            if (foodPackageFile != null)
                foodPackageFile.WICReader = WicReader;
        }
    }
}
