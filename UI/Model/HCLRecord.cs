/*
 * Persists one hot-listed card with its PAN, effective date and MRC; a record without a PAN counts
 * as empty.
 */
using System;
using SimpleFileDB;

namespace UI.Model
{
    /// <summary>
    /// A hot-listed card of a WIC authority, keyed by PAN.
    /// </summary>
    public class HCLRecord : SimpleFileDBEntity<HCLRecord>
    {
        [PersistentFieldString("PAN", 1, 20)]
        public string PAN { get; set; }

        [PersistentFieldDateTime("EffectiveDate", 2)]
        public DateTime EffectiveDate { get; set; }

        [PersistentFieldString("MRC", 3, 10)]
        public string MRC { get; set; }

        public override bool IsEmpty
        {
            get { return string.IsNullOrEmpty(PAN); }
        }

        public override int CompareTo(HCLRecord other)
        {
            // Ordinal order by PAN alone: date and MRC play no part, and a PAN that is a prefix of
            // another sorts first.
            return string.CompareOrdinal(PAN, other.PAN);
        }
    }
}
