using System.Collections.Generic;

namespace WICReaderCE.Controllers
{
    /// <summary>
    /// The field values of a record, as text, and which of them have been changed since they
    /// were loaded.
    /// </summary>
    internal class WICDataController : IWICDataController
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly HashSet<string> changed = new HashSet<string>();

        public bool FieldChanged(string fieldName)
        {
            return changed.Contains(fieldName);
        }

        public string FieldValue(string fieldName)
        {
            string value;
            return values.TryGetValue(fieldName, out value) ? value : string.Empty;
        }

        public void SetFieldValue(string fieldName, string fieldValue)
        {
            if (values.ContainsKey(fieldName) && values[fieldName] != fieldValue)
            {
                changed.Add(fieldName);
            }
            values[fieldName] = fieldValue;
        }
    }
}
