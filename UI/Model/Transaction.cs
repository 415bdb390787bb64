/*
 * Holds a persisted transaction record with header fields and TransactionDetail children. Each
 * persistent-field attribute names the stored field and gives it a number. Records sort by
 * TraceAuditNumber, and a record whose trace number is zero counts as empty. ToString writes the
 * header as one line of twelve values separated by "||", followed by one line per detail.
 */
using System;
using System.Text;
using SimpleFileDB;
using UI.Helpers;

namespace UI.Model
{
    [Serializable]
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
            get
            {
                // A record whose trace audit number is zero is treated as empty, whatever the
                // other fields hold.
                return TraceAuditNumber == 0;
            }

        }

        public override int CompareTo(Transaction other)
        {
            // Orders by trace audit number only, so the other fields have no effect on sorting; a
            // null other throws.
            return this.TraceAuditNumber.CompareTo(other.TraceAuditNumber);
        }

        public override string ToString()
        {
            StringBuilder sbTransaction = new StringBuilder();
            // Ten properties become twelve columns because TransactionDate and IssuingDate are
            // each split into a date and a time, while FirstDateToSpend gives only a date. Null
            // values give empty columns. BIE is rounded to a whole number and TransactionAmount is
            // shown with two decimals, so 12.5 prints as "12.50". Date and time formats follow the
            // current culture.
            sbTransaction.AppendLine(string.Format("{0}||{1}||{2}||{3}||{4}||{5}||{6}||{7}||{8}||{9}||{10}||{11}", 
                TraceAuditNumber,                                                                                                       //TraceAuditNumber
                this.CashierNumber,                                                                                                  //Cashier ID
                this.BIN,                                                                                                                      //BIN
                this.PAN,                                                                                                                     //PAN
                this.TransactionDate.ToShortDateString(),                                                                //TransactionDate
                this.TransactionDate.ToShortTimeString(),                                                                //TransactionDateTime
                this.BIE.HasValue ? this.BIE.Value.ToString("0") : string.Empty,                                //BIE
                this.IssuingDate.HasValue ? this.IssuingDate.Value.ToShortDateString() : "",              //IssuingDate
                this.IssuingDate.HasValue ? this.IssuingDate.Value.ToShortTimeString() : "",              //IssuingTime
                this.FirstDateToSpend.HasValue ? this.FirstDateToSpend.Value.ToShortDateString() : "",//FirstDateToSpend
                this.TransactionAmount.HasValue ? this.TransactionAmount.Value.ToString("0.00") : "",    //TransactionAmount
                this.ICC                                                                                                                       //ICC
                ));
            // Each detail follows the header on its own line.
            foreach (TransactionDetail transactionDetail in this.Details)
                sbTransaction.AppendLine(transactionDetail.ToString());

            return sbTransaction.ToString();
        }
    }
}
