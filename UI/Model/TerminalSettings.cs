/*
 * Holds the back office's settings for one terminal as a single stored record, and derives from
 * them the values the rest of the program reads: the surcharge as a decimal, the store's address
 * block for summaries, and the run mode. GetMode turns the stored Mode text into ModeEnum, and
 * GetCurrentHeader and GetCurrentTrailer use it to pick one of the three pairs of receipt texts.
 */
using System;
using System.Globalization;
using SimpleFileDB;
using UI.Helpers;

namespace UI.Model
{
    /// <summary>
    /// The terminal's settings from the back office, one record, stored at each synchronization.
    /// </summary>
    public class TerminalSettings : SimpleFileDBEntity<TerminalSettings>
    {
        /// <summary>
        /// Only the Mode text is stored; this enum is what GetMode derives from it.
        /// </summary>
        public enum ModeEnum { Normal, Training, Certification }

        [PersistentFieldInt32("SiteId", 1)]
        public int SiteId { get; set; }

        [PersistentFieldString("StoreName", 2, 40)]
        public string StoreName { get; set; }

        [PersistentFieldString("SiteAddressLine1", 3, 40)]
        public string SiteAddressLine1 { get; set; }

        [PersistentFieldString("SiteAddressLine2", 4, 40)]
        public string SiteAddressLine2 { get; set; }

        [PersistentFieldString("SiteCity", 5, 30)]
        public string SiteCity { get; set; }

        [PersistentFieldString("SiteState", 6, 20)]
        public string SiteState { get; set; }

        /// <summary>
        /// The lane number, digits only: it leads the trace audit numbers.
        /// </summary>
        [PersistentFieldString("TerminalId", 7, 10)]
        public string TerminalId { get; set; }

        /// <summary>
        /// "Training" or "Certification"; anything else runs as Normal.
        /// </summary>
        [PersistentFieldString("Mode", 8, 20)]
        public string Mode { get; set; }

        /// <summary>
        /// Filled by synchronization from the back office's text: true only for "true", in any
        /// case.
        /// </summary>
        [PersistentFieldBoolean("TestKeys", 9)]
        public bool TestKeys { get; set; }

        /// <summary>
        /// The surcharge fraction in full precision (a decimal field keeps two places only).
        /// </summary>
        [PersistentFieldString("SurchargeValue", 10, 23)]
        public string SurchargeValue { get; set; }

        [PersistentFieldString("ReceiptHeader", 11, 200)]
        public string ReceiptHeader { get; set; }

        [PersistentFieldString("ReceiptTrailer", 12, 200)]
        public string ReceiptTrailer { get; set; }

        [PersistentFieldString("ReceiptTrainingHeader", 13, 200)]
        public string ReceiptTrainingHeader { get; set; }

        [PersistentFieldString("ReceiptTrainingTrailer", 14, 200)]
        public string ReceiptTrainingTrailer { get; set; }

        [PersistentFieldString("ReceiptCertificatonHeader", 15, 200)]
        public string ReceiptCertificatonHeader { get; set; }

        [PersistentFieldString("ReceiptCertificatonTrailer", 16, 200)]
        public string ReceiptCertificatonTrailer { get; set; }

        [PersistentFieldInt32("TerminalTimeout", 17)]
        public int TerminalTimeout { get; set; }

        [PersistentFieldInt32("MaxPINRetries", 18)]
        public int MaxPINRetries { get; set; }

        [PersistentFieldString("KEncKey", 19, 64)]
        public string KEncKey { get; set; }

        [PersistentFieldString("KMacKey", 20, 64)]
        public string KMacKey { get; set; }

        [PersistentFieldString("PIN", 21, 16)]
        public string PIN { get; set; }

        /// <summary>
        /// Set to the terminal's clock each time synchronization stores this record; null in a
        /// record that never got one.
        /// </summary>
        [PersistentFieldDateTime("LastSynchronizationTime", 22)]
        public DateTime? LastSynchronizationTime { get; set; }

        public decimal Surcharge
        {
            // The invariant culture makes a stored "0.035" read as 0.035 whatever the device's
            // locale; null or empty gives 0, and text that is not a number throws FormatException.
            get { return string.IsNullOrEmpty(SurchargeValue) ? 0 : decimal.Parse(SurchargeValue, CultureInfo.InvariantCulture); }
            // Writes the decimal's invariant text, e.g. 0.035m becomes "0.035", so the getter
            // reads back the same value.
            set { SurchargeValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        public SummaryStoreInformation SummaryStoreInformation
        {
            get
            {
                // A new object on each read, copied from the store name and address fields; it
                // does not follow later changes to them.
                return new SummaryStoreInformation
                {
                    StoreName = StoreName,
                    AddressLine1 = SiteAddressLine1,
                    AddressLine2 = SiteAddressLine2,
                    City = SiteCity,
                    State = SiteState
                };
            }
        }

        public ModeEnum GetMode()
        {
            // The case is ignored, so "training" and "TRAINING" both give Training; null, empty or
            // any other text gives Normal.
            if ("Training".Equals(Mode, StringComparison.OrdinalIgnoreCase))
                return ModeEnum.Training;
            if ("Certification".Equals(Mode, StringComparison.OrdinalIgnoreCase))
                return ModeEnum.Certification;
            return ModeEnum.Normal;
        }

        public string GetCurrentHeader()
        {
            // Returns the stored text as it is, null included, e.g. Mode "Certification" gives
            // ReceiptCertificatonHeader.
            switch (GetMode())
            {
                case ModeEnum.Training: return ReceiptTrainingHeader;
                case ModeEnum.Certification: return ReceiptCertificatonHeader;
                default: return ReceiptHeader;
            }
        }

        public string GetCurrentTrailer()
        {
            switch (GetMode())
            {
                case ModeEnum.Training: return ReceiptTrainingTrailer;
                case ModeEnum.Certification: return ReceiptCertificatonTrailer;
                default: return ReceiptTrailer;
            }
        }

        public override bool IsEmpty
        {
            // Only TerminalId decides emptiness; the other fields are not looked at.
            get { return string.IsNullOrEmpty(TerminalId); }
        }

        public override int CompareTo(TerminalSettings other)
        {
            // Records sort by TerminalId in ordinal order.
            return string.CompareOrdinal(TerminalId, other.TerminalId);
        }
    }
}
