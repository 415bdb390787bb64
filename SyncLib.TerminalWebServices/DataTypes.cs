namespace SyncLib.TerminalWebServices {
    using System.Xml.Serialization;

    // The data types that Reference.cs names and does not hold, in the same XML namespaces as their
    // siblings: the service's answers under ...Response, the terminal's requests under ...Request.

    /// <summary>
    /// Every request names the terminal. The settings and messages requests are plain BaseRequests.
    /// </summary>
    [XmlInclude(typeof(SendTransactionRequest))]
    [XmlInclude(typeof(ItemsRequest))]
    [XmlInclude(typeof(BENRequest))]
    [XmlInclude(typeof(HCLRequest))]
    [XmlInclude(typeof(APLRequest))]
    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class BaseRequest {
        [XmlElement(IsNullable=true)]
        public TerminalData TerminalData { get; set; }
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class AuthenticationResult {
        public bool Authenticated { get; set; }

        [XmlElement(IsNullable=true)]
        public string Message { get; set; }
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ServiceResult {
        public bool Success { get; set; }

        [XmlElement(IsNullable=true)]
        public string Message { get; set; }
    }

    /// <summary>
    /// A store item; ItemNumber is the UPC/PLU without its check digit.
    /// </summary>
    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ItemData {
        public decimal ItemNumber { get; set; }

        public string Description { get; set; }

        public string SecondDescription { get; set; }

        public bool ScaleMerchandise { get; set; }

        public decimal Price { get; set; }

        public bool RequirePriceEntry { get; set; }
    }

    /// <summary>
    /// Code is the name of a card-service return code; Text is what the cashier is shown for it.
    /// </summary>
    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalMessageData {
        public string Code { get; set; }

        public string Text { get; set; }

        public int Number { get; set; }
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class CashierData {
        public string CashierNumber { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class WICAuthorityData {
        public string BIN { get; set; }

        public string MerchantID { get; set; }

        public string Name { get; set; }

        // The authority's settings in the card service (wspi.xml).
        public string IRN { get; set; }

        public int TrainingCardPosition { get; set; }

        public int TrainingCardValue { get; set; }

        public int SAMSlot { get; set; }

        public int SAMVersion { get; set; }

        public int MinorVersion { get; set; }

        public int MajorVersion { get; set; }
    }

    /// <summary>
    /// One page of a list file (APL, HCL or BEN): the bytes of the page (MaxArraySize at most),
    /// the page count and the file's name, which the terminal keeps as its version. The APL and
    /// BEN files are XML arrays of the terminal's records; the HCL file is the hot-card list the
    /// card service reads.
    /// </summary>
    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ListFile {
        public string FileName { get; set; }

        public int PageCount { get; set; }

        [XmlElement(DataType="base64Binary")]
        public byte[] Content { get; set; }
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class APLFile : ListFile {
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class HCLFile : ListFile {
    }

    [XmlType(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class BENFile : ListFile {
    }
}
