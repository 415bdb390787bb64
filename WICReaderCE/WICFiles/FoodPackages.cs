/*
 * Holds the five records of the food-package file, each built with its number 1 to 5 and a link
 * back to this object, and reads them from the reader in that order. The data recovery flag is
 * kept in the fifth record as the text "FF" when set and "00" when cleared. Changing the flag
 * changes only that record's field in memory unless updateCard asks for the record to be written.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WICReaderCE.WICFiles
{
    /// <summary>
    /// The food-package file (EFWICFP): its 5 records in order.
    /// </summary>
    public class FoodPackages : IEnumerable<FoodPackagesRecord>
    {
        private const string DRF = "DRF", DRF_SET = "FF", DRF_CLEAR = "00";

        private readonly List<FoodPackagesRecord> records;

        public FoodPackages(WicReader reader)
        {
            this.WICReader = reader;
            // List index i holds record i+1, so records[4] below is record 5.
            this.records = Enumerable.Range(1, 5).Select(n => new FoodPackagesRecord(this, n)).ToList();
        }

        public WicReader WICReader { get; set; }

        public void Read()
        {
            foreach (FoodPackagesRecord record in records)
            {
                record.Read(WICReader);
            }
        }

        /// <summary>
        /// The flag lives in record 5; it is written when that record is.
        /// </summary>
        public bool DataRecoveryFlagChecked()
        {
            // Any value other than "FF", "00" included, reads as unchecked.
            return records[4].getFieldValue(DRF) == DRF_SET;
        }

        public void SetDataRecoveryFlag(bool updateCard)
        {
            SetFlag(DRF_SET, updateCard);
        }

        public void UncheckDataRecoveryFlag(bool updateCard)
        {
            SetFlag(DRF_CLEAR, updateCard);
        }

        private void SetFlag(string value, bool updateCard)
        {
            records[4].setFieldValue(DRF, value);
            if (updateCard)
            {
                // Update writes the whole of record 5, so any other unwritten change to that
                // record goes to the card as well.
                records[4].Update();
            }
        }

        public IEnumerator<FoodPackagesRecord> GetEnumerator()
        {
            return records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
