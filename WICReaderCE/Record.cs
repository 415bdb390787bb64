using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WICReaderCE.Controllers;

namespace WICReaderCE
{
    /// <summary>
    /// One record of a linear card file, its fields held as text (the form WICReaderUtils
    /// converts to and from the card's bytes).
    /// </summary>
    public class Record
    {
        private readonly string fileName;
        private readonly int recordNumber;
        private readonly WICDataController values = new WICDataController();

        internal Record(string fileName, int recordNumber)
        {
            this.fileName = fileName;
            this.recordNumber = recordNumber;
        }

        public int getRecordNumber()
        {
            return recordNumber;
        }

        /// <summary>
        /// The names of the record's fields, in the order they lie in the record.
        /// </summary>
        public IEnumerable<string> OrderedFields()
        {
            return WICData.GetFields(fileName).Values.OrderBy(f => f.Offset).Select(f => f.Name);
        }

        public void setFieldValue(string fieldName, string fieldValue)
        {
            values.SetFieldValue(fieldName, fieldValue);
        }

        public string getFieldValue(string fieldName)
        {
            return values.FieldValue(fieldName);
        }

        protected DateTime GetDate(string fieldName)
        {
            return DateTime.ParseExact(getFieldValue(fieldName), "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        protected void SetDate(string fieldName, DateTime value)
        {
            setFieldValue(fieldName, value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Selects the record's file and writes the whole record.
        /// </summary>
        internal void Write(WicReader reader)
        {
            reader.SelectFile(WICData.GetFile(fileName));
            reader.UpdateRecord(this);
        }

        internal void Read(WicReader reader)
        {
            reader.SelectFile(WICData.GetFile(fileName));
            reader.ReadRecord(this);
        }
    }
}
