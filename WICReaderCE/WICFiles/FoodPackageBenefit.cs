using System.Globalization;

namespace WICReaderCE.WICFiles
{
    /// <summary>
    /// One benefit slot of a food-package record; it reads and writes the record's fields. An
    /// empty slot has code "00000" and no units.
    /// </summary>
    public class FoodPackageBenefit
    {
        private readonly Record record;

        internal FoodPackageBenefit(Record record, int index)
        {
            this.record = record;
            this.Index = index;
        }

        /// <summary>
        /// 1-based.
        /// </summary>
        public int Index { get; private set; }

        public string CategoryCode
        {
            get { return record.getFieldValue("CATEGORY_" + Index); }
            set { record.setFieldValue("CATEGORY_" + Index, value); }
        }

        public string SubcategoryCode
        {
            get { return record.getFieldValue("SUBCATEGORY_" + Index); }
            set { record.setFieldValue("SUBCATEGORY_" + Index, value); }
        }

        public string Code
        {
            get { return CategoryCode + SubcategoryCode; }
        }

        /// <summary>
        /// Kept on the card in hundredths.
        /// </summary>
        public decimal Units
        {
            get { return decimal.Parse(record.getFieldValue("UNITS_" + Index), CultureInfo.InvariantCulture) / 100; }
            set { record.setFieldValue("UNITS_" + Index, decimal.ToInt64(value * 100).ToString(CultureInfo.InvariantCulture)); }
        }

        public bool IsEmpty
        {
            get { return Code == "00000" && Units == 0; }
        }
    }
}
