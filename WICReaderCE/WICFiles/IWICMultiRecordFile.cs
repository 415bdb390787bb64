/*
 * Declares access to a file that holds several records: read, update or clear one record, and get
 * or set its fields by name.
 */
using WICReaderCE.Controllers;
using WICFileRecord = WICReaderCE.Record;

namespace WICReaderCE.WICFiles
{
    interface IWICMultiRecordFile
    {

        void ReadRecord(WICFileRecord record);
        void UpdateRecord(WICFileRecord record);
        void ClearRecord(WICFileRecord record);

        void SetFieldValue(WICFileRecord record, string fieldName, object fieldValue);
        object GetFieldValue(WICFileRecord record, string fieldName);
        /// <summary>
        /// Same lookup as GetFieldValue, but the result is typed as a string.
        /// </summary>
        string GetStringValue(WICFileRecord record, string fieldName);

        WICDataController Controller { get; }
    }

}
