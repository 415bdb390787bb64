/*
 * Holds one transaction record whose attributed properties are persisted through SimpleFileDB,
 * along with its detail rows. IsEmpty and CompareTo both depend only on the trace audit number.
 * ToString writes a "||"-delimited header line followed by the details.
 */
using System;
using System.Text;
using SimpleFileDB;

namespace UI.Model.Previous
{
    [Serializable()]
    public class Transaction : SimpleFileDBComplexEntity<Transaction, TransactionDetail>
    {
        [PersistentFieldString("CashierNumber", 1, 10)]
        public string CashierNumber { get; set; }

        [PersistentFieldString("BIN", 2, 6)]
        public string BIN { get; set; }

        [PersistentFieldString("PAN", 3, 20)]
        public string PAN { get; set; }

        [PersistentFieldDateTime("TransactionDate", 4)]
        public DateTime TransactionDate { get; set; }

        [PersistentFieldDecimal("BIE", 5)]
        public decimal? BIE { get; set; }

        [PersistentFieldDateTime("IssuingDate", 6)]
        public DateTime? IssuingDate { get; set; }

        [PersistentFieldDateTime("FirstDateToSpend", 7)]
        public DateTime? FirstDateToSpend { get; set; }

        [PersistentFieldDecimal("TransactionAmount", 8)]
        public decimal? TransactionAmount { get; set; }

        [PersistentFieldString("ICC", 9, 50)]
        public string ICC { get; set; }

        [PersistentFieldInt32("TraceAuditNumber", 10)]
        public int TraceAuditNumber { get; set; }

        public override bool IsEmpty
        {
            // A trace audit number of zero marks the record as empty, whatever the other fields
            // hold.
            get { return TraceAuditNumber == 0; }
        }

        public override int CompareTo(Transaction other)
        {
            // Orders records by trace audit number alone, so two records with equal numbers
            // compare as 0 even when their other fields differ.
            return this.TraceAuditNumber.CompareTo(other.TraceAuditNumber);
        }

        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            // Null values become empty fields, so the field count stays fixed. BIE is rounded with
            // "0", and the amount is formatted with "0.00", so 12.5 gives "12.50". Date and time
            // are split into separate fields using culture-dependent short formats, but
            // FirstDateToSpend writes only its date.
            ret.AppendLine(this.TraceAuditNumber + "||" + this.CashierNumber + "||" + this.BIN + "||" + this.PAN + "||" +
                            this.TransactionDate.ToShortDateString() + "||" + this.TransactionDate.ToShortTimeString() + "||" + (this.BIE.HasValue ? this.BIE.Value.ToString("0") : string.Empty) + "||" +
                            (this.IssuingDate.HasValue ? this.IssuingDate.Value.ToShortDateString() : "") + "||" + (this.IssuingDate.HasValue ? this.IssuingDate.Value.ToShortTimeString() : "") + "||" +
                            (this.FirstDateToSpend.HasValue ? this.FirstDateToSpend.Value.ToShortDateString() : "") + "||" + (this.TransactionAmount.HasValue ? this.TransactionAmount.Value.ToString("0.00") : "") + "||" +
                            this.ICC);
            // Each detail is written on its own line after the header, using the detail's own
            // ToString.
            foreach (var item in Details)
            {
                ret.AppendLine(item.ToString());
            }
            return ret.ToString();
        }
    }
}
