/*
 * Declares the XML message shapes exchanged with a terminal sync web service, and the classes hold
 * no logic of their own. Response classes derive from BaseResponse, so each carries the shared
 * AuthenticationResult and ServiceResult next to its own payload. Request classes derive from
 * BaseRequest and wrap a payload object: item paging, BEN/HCL/APL paging, or a batch of
 * transactions. Every property only reads or writes a private field, and the XmlSerializer
 * attributes decide what appears on the wire. Each value-typed member is paired with an
 * XmlIgnore'd ...Specified flag. The serializer checks that flag before writing the element and
 * sets it when reading one, so a caller must set both the value and the flag.
 */
namespace SyncLib.TerminalWebServices {
    using System;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TerminalMessagesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TerminalSettingsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BENResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(APLResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HCLResponse))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class BaseResponse {
        
        /// <summary>
        /// Every response class below derives from BaseResponse, so this field and ServiceResult
        /// are present on all of them, and a caller can check both before it reads the
        /// type-specific payload. The XmlInclude attributes on the class let a value declared as
        /// BaseResponse be read or written as any of the six listed subclasses, using xsi:type.
        /// </summary>
        private AuthenticationResult authenticationResultField;
        
        /// <summary>
        /// The property is marked IsNullable=true, so a null here is written as an element carrying
        /// xsi:nil instead of being left out. If the element is missing from the incoming XML, the
        /// field stays null, so readers should null-check it before use.
        /// </summary>
        private ServiceResult serviceResultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public AuthenticationResult AuthenticationResult {
            get {
                // Returns the stored reference unchanged. No default object is created, so a
                // response read without this element gives null here.
                return this.authenticationResultField;
            }
            set {
                this.authenticationResultField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceResult ServiceResult {
            get {
                return this.serviceResultField;
            }
            set {
                this.serviceResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ItemsResponse : BaseResponse {
        
        /// <summary>
        /// Holds the item array of one response. XmlArray with IsNullable=true writes a null array
        /// as a nil wrapper element, while an empty array gives an empty wrapper, so null and
        /// zero-length can be told apart on the wire.
        /// </summary>
        private ItemData[] itemsField;
        
        /// <summary>
        /// As an int this defaults to 0. When PageCountSpecified is false, a 0 here means the
        /// element was absent, not that a count of zero was sent.
        /// </summary>
        private int pageCountField;
        
        /// <summary>
        /// The serializer sets this flag to true when it reads a PageCount element, and it checks
        /// the flag before writing one. For example, setting PageCount = 5 while this stays false
        /// produces XML with no PageCount element at all.
        /// </summary>
        private bool pageCountFieldSpecified;
        
        /// <summary>
        /// Same pairing as PageCount: the value is only meaningful to a reader when
        /// PageNumberSpecified is true, because an absent element also leaves 0 here.
        /// </summary>
        private int pageNumberField;
        
        /// <summary>
        /// Must be set to true alongside PageNumber for the number to be written. The serializer
        /// sets it when it finds the element in incoming XML.
        /// </summary>
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ItemData[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        public int PageCount {
            get {
                return this.pageCountField;
            }
            set {
                this.pageCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageCountSpecified {
            get {
                // The property is XmlIgnore'd, so this flag never becomes its own XML element. It
                // only steers whether PageCount is emitted or read.
                return this.pageCountFieldSpecified;
            }
            set {
                this.pageCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalMessagesResponse : BaseResponse {
        
        /// <summary>
        /// An absent TerminalMessages element leaves this null rather than an empty array, so any
        /// loop over it needs a null check first. A null value is written as a nil wrapper element.
        /// </summary>
        private TerminalMessageData[] terminalMessagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TerminalMessageData[] TerminalMessages {
            get {
                return this.terminalMessagesField;
            }
            set {
                this.terminalMessagesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class BENResponse : BaseResponse {
        
        /// <summary>
        /// Single object payload for this response. IsNullable makes a null value serialize as an
        /// element with xsi:nil, which a reader turns back into null.
        /// </summary>
        private BENFile bENFileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BENFile BENFile {
            get {
                return this.bENFileField;
            }
            set {
                this.bENFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class HCLResponse : BaseResponse {
        
        /// <summary>
        /// Same pattern as BENResponse: one nullable object payload next to the inherited
        /// authentication and service results.
        /// </summary>
        private HCLFile hCLFileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public HCLFile HCLFile {
            get {
                return this.hCLFileField;
            }
            set {
                this.hCLFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class APLResponse : BaseResponse {
        
        /// <summary>
        /// Same pattern again: one nullable object payload. A missing or nil APLFile element both
        /// leave this field null.
        /// </summary>
        private APLFile aPLFileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APLFile APLFile {
            get {
                return this.aPLFileField;
            }
            set {
                this.aPLFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalSettingsResponse : BaseResponse {
        
        /// <summary>
        /// Cashier array. A null value is sent as a nil wrapper element and an empty array as an
        /// empty wrapper. A missing element on read leaves this null.
        /// </summary>
        private CashierData[] cashiersField;
        
        /// <summary>
        /// Kept as a plain string. This class neither transforms nor validates it, so whatever text
        /// the service sends is stored as-is.
        /// </summary>
        private string kEncKeyField;
        
        /// <summary>
        /// Also a plain nullable string with no processing here. A nil element yields null.
        /// </summary>
        private string kMacKeyField;
        
        /// <summary>
        /// Read this together with MaxPINRetriesSpecified. For example, 0 with the flag false means
        /// no MaxPINRetries element was present, while 0 with the flag true means an explicit 0 was
        /// received.
        /// </summary>
        private int maxPINRetriesField;
        
        /// <summary>
        /// The serializer uses this flag to decide whether to write MaxPINRetries and sets it when
        /// the element is read. It is never serialized itself because its property is XmlIgnore'd.
        /// </summary>
        private bool maxPINRetriesFieldSpecified;
        
        /// <summary>
        /// Free-form string. This class applies no check on allowed values, so any text the service
        /// sends, including null via xsi:nil, ends up here.
        /// </summary>
        private string modeField;
        
        /// <summary>
        /// Nullable string like the other text settings. It passes through this class unchanged.
        /// </summary>
        private string pINField;
        
        /// <summary>
        /// The spelling 'Certificaton' is used as-is for the XML element name because no XmlElement
        /// name override is given. Renaming the property would change the element the serializer
        /// reads and writes.
        /// </summary>
        private string receiptCertificatonHeaderField;
        
        /// <summary>
        /// Shares the same spelling rule as the header above. The element name must match exactly,
        /// or incoming values are silently left null.
        /// </summary>
        private string receiptCertificatonTrailerField;
        
        /// <summary>
        /// The receipt header and trailer strings, and their training variants below, are
        /// independent nullable elements. Any subset may arrive, and each missing one stays null.
        /// </summary>
        private string receiptHeaderField;
        
        private string receiptTrailerField;
        
        private string receiptTrainingHeaderField;
        
        private string receiptTrainingTrailerField;
        
        /// <summary>
        /// The site address lines, city and state are separate nullable strings. This class does
        /// not combine or format them.
        /// </summary>
        private string siteAddressLine1Field;
        
        private string siteAddressLine2Field;
        
        private string siteCityField;
        
        /// <summary>
        /// Int with a Specified flag. 0 is the default whether or not a SiteId element was present,
        /// so check SiteIdSpecified to tell them apart.
        /// </summary>
        private int siteIdField;
        
        /// <summary>
        /// Set by the serializer when SiteId is read. It must be true for a SiteId value to be
        /// written out.
        /// </summary>
        private bool siteIdFieldSpecified;
        
        private string siteStateField;
        
        /// <summary>
        /// Nullable string: a nil element and a missing element both leave null here.
        /// </summary>
        private string storeNameField;
        
        /// <summary>
        /// Stored as decimal, so base-10 amounts such as 0.35 round-trip exactly without binary
        /// rounding. Like the int settings, the value is only sent when SurchargeSpecified is true.
        /// </summary>
        private decimal surchargeField;
        
        /// <summary>
        /// Gate for Surcharge. When false, the serializer omits the element, and a reader sees the
        /// default 0.
        /// </summary>
        private bool surchargeFieldSpecified;
        
        /// <summary>
        /// Nullable string; no length or format check happens in this class.
        /// </summary>
        private string terminalIdField;
        
        /// <summary>
        /// A missing TerminalTimeout leaves 0 here and TerminalTimeoutSpecified false, so consumers
        /// should check the flag before treating 0 as a real timeout.
        /// </summary>
        private int terminalTimeoutField;
        
        /// <summary>
        /// Controls whether TerminalTimeout is written and records whether it was read.
        /// </summary>
        private bool terminalTimeoutFieldSpecified;
        
        /// <summary>
        /// Plain nullable string, stored exactly as received.
        /// </summary>
        private string testKeysField;
        
        /// <summary>
        /// Second array payload of this response. It follows the same null-versus-empty rule as
        /// Cashiers.
        /// </summary>
        private WICAuthorityData[] wICAuthoritiesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CashierData[] Cashiers {
            get {
                return this.cashiersField;
            }
            set {
                this.cashiersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string KEncKey {
            get {
                return this.kEncKeyField;
            }
            set {
                this.kEncKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string KMacKey {
            get {
                return this.kMacKeyField;
            }
            set {
                this.kMacKeyField = value;
            }
        }
        
        /// <remarks/>
        public int MaxPINRetries {
            get {
                return this.maxPINRetriesField;
            }
            set {
                this.maxPINRetriesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxPINRetriesSpecified {
            get {
                return this.maxPINRetriesFieldSpecified;
            }
            set {
                this.maxPINRetriesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PIN {
            get {
                return this.pINField;
            }
            set {
                this.pINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptCertificatonHeader {
            get {
                return this.receiptCertificatonHeaderField;
            }
            set {
                this.receiptCertificatonHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptCertificatonTrailer {
            get {
                return this.receiptCertificatonTrailerField;
            }
            set {
                this.receiptCertificatonTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptHeader {
            get {
                return this.receiptHeaderField;
            }
            set {
                this.receiptHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrailer {
            get {
                return this.receiptTrailerField;
            }
            set {
                this.receiptTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrainingHeader {
            get {
                return this.receiptTrainingHeaderField;
            }
            set {
                this.receiptTrainingHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrainingTrailer {
            get {
                return this.receiptTrainingTrailerField;
            }
            set {
                this.receiptTrainingTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteAddressLine1 {
            get {
                return this.siteAddressLine1Field;
            }
            set {
                this.siteAddressLine1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteAddressLine2 {
            get {
                return this.siteAddressLine2Field;
            }
            set {
                this.siteAddressLine2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteCity {
            get {
                return this.siteCityField;
            }
            set {
                this.siteCityField = value;
            }
        }
        
        /// <remarks/>
        public int SiteId {
            get {
                return this.siteIdField;
            }
            set {
                this.siteIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SiteIdSpecified {
            get {
                return this.siteIdFieldSpecified;
            }
            set {
                this.siteIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteState {
            get {
                return this.siteStateField;
            }
            set {
                this.siteStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StoreName {
            get {
                return this.storeNameField;
            }
            set {
                this.storeNameField = value;
            }
        }
        
        /// <remarks/>
        public decimal Surcharge {
            get {
                return this.surchargeField;
            }
            set {
                this.surchargeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SurchargeSpecified {
            get {
                return this.surchargeFieldSpecified;
            }
            set {
                this.surchargeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TerminalId {
            get {
                return this.terminalIdField;
            }
            set {
                this.terminalIdField = value;
            }
        }
        
        /// <remarks/>
        public int TerminalTimeout {
            get {
                return this.terminalTimeoutField;
            }
            set {
                this.terminalTimeoutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TerminalTimeoutSpecified {
            get {
                return this.terminalTimeoutFieldSpecified;
            }
            set {
                this.terminalTimeoutFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TestKeys {
            get {
                return this.testKeysField;
            }
            set {
                this.testKeysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public WICAuthorityData[] WICAuthorities {
            get {
                return this.wICAuthoritiesField;
            }
            set {
                this.wICAuthoritiesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TransactionData {
        
        /// <summary>
        /// Nullable&lt;decimal&gt; paired with a Specified flag gives three wire states. With
        /// BIESpecified false, the element is omitted. With the flag true and the value null, a nil
        /// element is written. With the flag true and a number set, that number is written.
        /// </summary>
        private Nullable<decimal> bIEField;
        
        /// <summary>
        /// Setting BIE alone does not send it; this flag must also be true. The serializer sets it
        /// when a BIE element is read.
        /// </summary>
        private bool bIEFieldSpecified;
        
        /// <summary>
        /// BIN is a string in this type, while BENData, HCLData and APLData hold BIN as decimal. No
        /// conversion between the two happens in these classes.
        /// </summary>
        private string bINField;
        
        /// <summary>
        /// Nullable string, written as xsi:nil when null.
        /// </summary>
        private string cashierNumberField;
        
        /// <summary>
        /// Nullable&lt;DateTime&gt; with a Specified flag, so it has the same three states as BIE:
        /// omitted, nil, or a dateTime value.
        /// </summary>
        private Nullable<System.DateTime> firstDateToSpendField;
        
        /// <summary>
        /// Must be true for FirstDateToSpend to be written, even when the value is non-null.
        /// </summary>
        private bool firstDateToSpendFieldSpecified;
        
        /// <summary>
        /// Nullable string with no parsing or validation here.
        /// </summary>
        private string iCCField;
        
        /// <summary>
        /// Same three-state handling as FirstDateToSpend: IssuingDateSpecified decides omission,
        /// and a null value under a true flag is written as nil.
        /// </summary>
        private Nullable<System.DateTime> issuingDateField;
        
        private bool issuingDateFieldSpecified;
        
        /// <summary>
        /// Nullable string, stored and sent exactly as set.
        /// </summary>
        private string pANField;
        
        /// <summary>
        /// Plain int, so it cannot be null. It is only written when TraceAuditNumberSpecified is
        /// true, otherwise the default 0 stays local.
        /// </summary>
        private int traceAuditNumberField;
        
        private bool traceAuditNumberFieldSpecified;
        
        /// <summary>
        /// Nullable amount in decimal. Both TransactionAmountSpecified and a non-null value are
        /// needed for a number to be sent.
        /// </summary>
        private Nullable<decimal> transactionAmountField;
        
        private bool transactionAmountFieldSpecified;
        
        /// <summary>
        /// A non-nullable DateTime. If never assigned it holds DateTime.MinValue, and it is only
        /// sent when TransactionDateSpecified is true. The serializer writes it as xs:dateTime, and
        /// its Kind decides whether an offset or 'Z' is added.
        /// </summary>
        private System.DateTime transactionDateField;
        
        /// <summary>
        /// Gate for TransactionDate. Leaving it false omits the date even after a real value has
        /// been assigned.
        /// </summary>
        private bool transactionDateFieldSpecified;
        
        /// <summary>
        /// Line-level details for this transaction. A null array is sent as a nil wrapper, an empty
        /// array as an empty one.
        /// </summary>
        private TransactionDetailData[] transactionDetailsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Nullable<decimal> BIE {
            get {
                return this.bIEField;
            }
            set {
                this.bIEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BIESpecified {
            get {
                return this.bIEFieldSpecified;
            }
            set {
                this.bIEFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CashierNumber {
            get {
                return this.cashierNumberField;
            }
            set {
                this.cashierNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Nullable<System.DateTime> FirstDateToSpend {
            get {
                return this.firstDateToSpendField;
            }
            set {
                this.firstDateToSpendField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FirstDateToSpendSpecified {
            get {
                return this.firstDateToSpendFieldSpecified;
            }
            set {
                this.firstDateToSpendFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ICC {
            get {
                return this.iCCField;
            }
            set {
                this.iCCField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Nullable<System.DateTime> IssuingDate {
            get {
                return this.issuingDateField;
            }
            set {
                this.issuingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IssuingDateSpecified {
            get {
                return this.issuingDateFieldSpecified;
            }
            set {
                this.issuingDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PAN {
            get {
                return this.pANField;
            }
            set {
                this.pANField = value;
            }
        }
        
        /// <remarks/>
        public int TraceAuditNumber {
            get {
                return this.traceAuditNumberField;
            }
            set {
                this.traceAuditNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TraceAuditNumberSpecified {
            get {
                return this.traceAuditNumberFieldSpecified;
            }
            set {
                this.traceAuditNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Nullable<decimal> TransactionAmount {
            get {
                return this.transactionAmountField;
            }
            set {
                this.transactionAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionAmountSpecified {
            get {
                return this.transactionAmountFieldSpecified;
            }
            set {
                this.transactionAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TransactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDateSpecified {
            get {
                return this.transactionDateFieldSpecified;
            }
            set {
                this.transactionDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TransactionDetailData[] TransactionDetails {
            get {
                return this.transactionDetailsField;
            }
            set {
                this.transactionDetailsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TransactionDetailData {
        
        /// <summary>
        /// The category, subcategory and item description strings are independent nullable
        /// elements, each written as nil when null.
        /// </summary>
        private string categoryCodeField;
        
        private string categoryDescriptionField;
        
        private string itemDescriptionField;
        
        /// <summary>
        /// Decimal rather than an integer type. As with every value-typed member here,
        /// ItemNumberSpecified must be true for it to be sent.
        /// </summary>
        private decimal itemNumberField;
        
        /// <summary>
        /// Set by the serializer when ItemNumber is read and checked before it is written. It is
        /// never itself serialized.
        /// </summary>
        private bool itemNumberFieldSpecified;
        
        /// <summary>
        /// Exact decimal price. With PriceSpecified false the element is left out, and a reader
        /// sees 0.
        /// </summary>
        private decimal priceField;
        
        private bool priceFieldSpecified;
        
        /// <summary>
        /// Decimal quantity, so fractional amounts such as 1.5 are kept exactly. It is sent only
        /// when PurchaseQuantitySpecified is true.
        /// </summary>
        private decimal purchaseQuantityField;
        
        private bool purchaseQuantityFieldSpecified;
        
        /// <summary>
        /// Separate decimal from PurchaseQuantity with its own Specified flag. Each of the two is
        /// emitted independently.
        /// </summary>
        private decimal purchasedUnitsField;
        
        private bool purchasedUnitsFieldSpecified;
        
        private string subcategoryCodeField;
        
        private string subcategoryDescriptionField;
        
        /// <summary>
        /// Nullable&lt;int&gt; with a Specified flag, so it can be omitted, sent as nil, or sent as
        /// a number, depending on the flag and the value.
        /// </summary>
        private Nullable<int> uPCLengthField;
        
        private bool uPCLengthFieldSpecified;
        
        /// <summary>
        /// Decimal with its own Specified flag. A value of 0 with UPCPLUSpecified false means the
        /// element was absent.
        /// </summary>
        private decimal uPCPLUField;
        
        private bool uPCPLUFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CategoryCode {
            get {
                return this.categoryCodeField;
            }
            set {
                this.categoryCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CategoryDescription {
            get {
                return this.categoryDescriptionField;
            }
            set {
                this.categoryDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public decimal ItemNumber {
            get {
                return this.itemNumberField;
            }
            set {
                this.itemNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItemNumberSpecified {
            get {
                return this.itemNumberFieldSpecified;
            }
            set {
                this.itemNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PriceSpecified {
            get {
                return this.priceFieldSpecified;
            }
            set {
                this.priceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PurchaseQuantity {
            get {
                return this.purchaseQuantityField;
            }
            set {
                this.purchaseQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchaseQuantitySpecified {
            get {
                return this.purchaseQuantityFieldSpecified;
            }
            set {
                this.purchaseQuantityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PurchasedUnits {
            get {
                return this.purchasedUnitsField;
            }
            set {
                this.purchasedUnitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchasedUnitsSpecified {
            get {
                return this.purchasedUnitsFieldSpecified;
            }
            set {
                this.purchasedUnitsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SubcategoryCode {
            get {
                return this.subcategoryCodeField;
            }
            set {
                this.subcategoryCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SubcategoryDescription {
            get {
                return this.subcategoryDescriptionField;
            }
            set {
                this.subcategoryDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Nullable<int> UPCLength {
            get {
                return this.uPCLengthField;
            }
            set {
                this.uPCLengthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UPCLengthSpecified {
            get {
                return this.uPCLengthFieldSpecified;
            }
            set {
                this.uPCLengthFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal UPCPLU {
            get {
                return this.uPCPLUField;
            }
            set {
                this.uPCPLUField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UPCPLUSpecified {
            get {
                return this.uPCPLUFieldSpecified;
            }
            set {
                this.uPCPLUFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class ItemsData {
        
        /// <summary>
        /// Paging input for an items request. For example, asking for page 2 with 50 per page needs
        /// PageNumber = 2, PageSize = 50 and both Specified flags set to true, or the missing
        /// values are simply not sent.
        /// </summary>
        private int pageNumberField;
        
        /// <summary>
        /// The serializer checks this flag before writing PageNumber.
        /// </summary>
        private bool pageNumberFieldSpecified;
        
        /// <summary>
        /// Independent of PageNumber: this can be sent or omitted on its own through
        /// PageSizeSpecified.
        /// </summary>
        private int pageSizeField;
        
        private bool pageSizeFieldSpecified;
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageSize {
            get {
                return this.pageSizeField;
            }
            set {
                this.pageSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageSizeSpecified {
            get {
                return this.pageSizeFieldSpecified;
            }
            set {
                this.pageSizeFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class BENData {
        
        /// <summary>
        /// BIN is a decimal here, not a string as in TransactionData. It is only sent when
        /// BINSpecified is true.
        /// </summary>
        private decimal bINField;
        
        private bool bINFieldSpecified;
        
        /// <summary>
        /// Int with its own Specified flag. An unset flag omits the element, so the receiver does
        /// not get the local default of 0.
        /// </summary>
        private int maxArraySizeField;
        
        private bool maxArraySizeFieldSpecified;
        
        /// <summary>
        /// Paging position for this request. Like the other ints, it depends on PageNumberSpecified
        /// to reach the wire.
        /// </summary>
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        public decimal BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BINSpecified {
            get {
                return this.bINFieldSpecified;
            }
            set {
                this.bINFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MaxArraySize {
            get {
                return this.maxArraySizeField;
            }
            set {
                this.maxArraySizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxArraySizeSpecified {
            get {
                return this.maxArraySizeFieldSpecified;
            }
            set {
                this.maxArraySizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class HCLData {
        
        /// <summary>
        /// Same three paired members as BENData: BIN, MaxArraySize and PageNumber, each with its
        /// own Specified flag.
        /// </summary>
        private decimal bINField;
        
        private bool bINFieldSpecified;
        
        private int maxArraySizeField;
        
        private bool maxArraySizeFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        public decimal BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BINSpecified {
            get {
                return this.bINFieldSpecified;
            }
            set {
                this.bINFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MaxArraySize {
            get {
                return this.maxArraySizeField;
            }
            set {
                this.maxArraySizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxArraySizeSpecified {
            get {
                return this.maxArraySizeFieldSpecified;
            }
            set {
                this.maxArraySizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class APLData {
        
        /// <summary>
        /// BIN, MaxArraySize and PageNumber follow the same rules as in BENData and HCLData, and
        /// NewFileVersion is added below.
        /// </summary>
        private decimal bINField;
        
        private bool bINFieldSpecified;
        
        private int maxArraySizeField;
        
        private bool maxArraySizeFieldSpecified;
        
        /// <summary>
        /// A bool with a Specified flag has three outcomes. Flag false omits the element, while
        /// flag true sends either true or an explicit false.
        /// </summary>
        private bool newFileVersionField;
        
        /// <summary>
        /// Needed to send NewFileVersion = false explicitly. Without it, false and 'not sent' look
        /// the same to the serializer.
        /// </summary>
        private bool newFileVersionFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        public decimal BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BINSpecified {
            get {
                return this.bINFieldSpecified;
            }
            set {
                this.bINFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MaxArraySize {
            get {
                return this.maxArraySizeField;
            }
            set {
                this.maxArraySizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxArraySizeSpecified {
            get {
                return this.maxArraySizeFieldSpecified;
            }
            set {
                this.maxArraySizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool NewFileVersion {
            get {
                return this.newFileVersionField;
            }
            set {
                this.newFileVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NewFileVersionSpecified {
            get {
                return this.newFileVersionFieldSpecified;
            }
            set {
                this.newFileVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TerminalData {
        
        /// <summary>
        /// Single nullable string. Unlike the request classes below, this type does not derive from
        /// BaseRequest.
        /// </summary>
        private string serialNumberField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class SendTransactionRequest : BaseRequest {
        
        /// <summary>
        /// Int that only reaches the wire when SiteIdSpecified is true. It sits next to whatever
        /// members BaseRequest contributes.
        /// </summary>
        private int siteIdField;
        
        private bool siteIdFieldSpecified;
        
        /// <summary>
        /// The batch of TransactionData objects. A null array is sent as a nil wrapper element, and
        /// an empty array as an empty wrapper.
        /// </summary>
        private TransactionData[] transactionsField;
        
        /// <remarks/>
        public int SiteId {
            get {
                return this.siteIdField;
            }
            set {
                this.siteIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SiteIdSpecified {
            get {
                return this.siteIdFieldSpecified;
            }
            set {
                this.siteIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TransactionData[] Transactions {
            get {
                return this.transactionsField;
            }
            set {
                this.transactionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class ItemsRequest : BaseRequest {
        
        /// <summary>
        /// Wraps the paging object for an items request. A null value is written as nil, and the
        /// serializer then sends no page number or size.
        /// </summary>
        private ItemsData itemsDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ItemsData ItemsData {
            get {
                return this.itemsDataField;
            }
            set {
                this.itemsDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class BENRequest : BaseRequest {
        
        /// <summary>
        /// Wrapper for the BEN paging input. As with the other request wrappers, a null object is
        /// written as a nil element.
        /// </summary>
        private BENData bENDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BENData BENData {
            get {
                return this.bENDataField;
            }
            set {
                this.bENDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class HCLRequest : BaseRequest {
        
        /// <summary>
        /// Wrapper for the HCL paging input. It is written as nil when null.
        /// </summary>
        private HCLData hCLDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public HCLData HCLData {
            get {
                return this.hCLDataField;
            }
            set {
                this.hCLDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class APLRequest : BaseRequest {
        
        /// <summary>
        /// Wrapper for the APL input, including its NewFileVersion flag. It is written as nil when
        /// null.
        /// </summary>
        private APLData aPLDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APLData APLData {
            get {
                return this.aPLDataField;
            }
            set {
                this.aPLDataField = value;
            }
        }
    }
}
