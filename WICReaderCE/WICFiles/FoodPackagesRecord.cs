/*
 * Gives typed access to one food-package record. Dates, time and site ID are parsed from, and
 * formatted into, the string field values of the Record base. The benefit slots are built once,
 * numbered from 1 to WICData.BENEFIT_SLOTS. Writing goes through the owning FoodPackages, whose
 * WicReader is looked up at each Update, so a reader replaced on that object is the one used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WICReaderCE.WICFiles
{
    /// <summary>
    /// A record of the food-package file: records 1-4 hold benefit periods, record 5 is the
    /// staging copy of a debit and holds the data recovery flag.
    /// </summary>
    public class FoodPackagesRecord : Record
    {
        private readonly FoodPackages file;

        internal FoodPackagesRecord(FoodPackages file, int recordNumber) : base("EFWICFP", recordNumber)
        {
            this.file = file;
            this.Benefits = Enumerable.Range(1, WICData.BENEFIT_SLOTS).Select(i => new FoodPackageBenefit(this, i)).ToList();
        }

        public int RecordNumber
        {
            get { return getRecordNumber(); }
        }

        public DateTime FirstRedeemDate
        {
            get { return GetDate("FIRST_REDEEM_DATE"); }
            set { SetDate("FIRST_REDEEM_DATE", value); }
        }

        public DateTime EndRedeemDate
        {
            get { return GetDate("END_REDEEM_DATE"); }
            set { SetDate("END_REDEEM_DATE", value); }
        }

        public DateTime IssuingDate
        {
            get { return GetDate("ISSUING_DATE"); }
            set { SetDate("ISSUING_DATE", value); }
        }

        public TimeSpan IssuingTime
        {
            // The field holds four digits, hours then minutes, so 0930 gives 9:30; any other text
            // throws FormatException.
            get { return TimeSpan.ParseExact(getFieldValue("ISSUING_TIME"), "hhmm", CultureInfo.InvariantCulture); }
            // Only the hours and minutes of the value are stored, so days and seconds are dropped:
            // 1 day 2:05:30 is stored as 0205.
            set { setFieldValue("ISSUING_TIME", value.ToString("hhmm", CultureInfo.InvariantCulture)); }
        }

        public uint IssuingSiteID
        {
            // The field text must be a plain unsigned number; empty or other text throws when
            // read.
            get { return uint.Parse(getFieldValue("ISSUING_SITE_ID"), CultureInfo.InvariantCulture); }
            set { setFieldValue("ISSUING_SITE_ID", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public IEnumerable<FoodPackageBenefit> Benefits { get; private set; }

        /// <summary>
        /// Writes the whole record to the card.
        /// </summary>
        public void Update()
        {
            Write(file.WICReader);
        }
    }
}
