/*
 * Declares access to data fields by name: reading a value, setting one, and checking whether a
 * field has changed.
 */
namespace WICReaderCE.Controllers
{
    interface IWICDataController
    {
        bool FieldChanged(string fieldName);
        string FieldValue(string fieldName);

        void SetFieldValue(string fieldName, string fieldValue);
    }
}
