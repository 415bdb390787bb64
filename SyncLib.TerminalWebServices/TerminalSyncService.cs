/*
 * Calls the back office's SOAP synchronization service from the terminal. Each public method hands
 * its single request object to Invoke, which serializes it inside an element named after the
 * method and posts it to Url with a SOAPAction made of Namespace plus that name. Invoke then reads
 * the response element back. The first entry of Invoke's result array is the method's return
 * value, cast to the declared response type. Every call blocks the caller until the reply arrives,
 * and a SOAP fault comes back as an exception.
 */
namespace SyncLib.TerminalWebServices {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// The back office's synchronization web service (SOAP 1.1, document/literal wrapped): one
    /// method for each request and response of Reference.cs. Url names the service.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name="TerminalSyncServiceSoap", Namespace=TerminalSyncService.Namespace)]
    public partial class TerminalSyncService : SoapHttpClientProtocol {

        /// <summary>
        /// Forms the SOAPAction of every method and the namespace of the wrapper elements and
        /// binding, so it must equal the service's namespace or the server will not recognize the
        /// calls.
        /// </summary>
        public const string Namespace = "http://tempuri.org/";

        /// <summary>
        /// The name string given to Invoke must equal this method's name, because Invoke looks up
        /// the method's serialization settings by that name.
        /// </summary>
        [SoapDocumentMethod(Namespace + "GetTerminalSettings", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public TerminalSettingsResponse GetTerminalSettings(BaseRequest request) {
            // Index 0 holds the return value, and with no out parameters it is the only entry.
            return (TerminalSettingsResponse)Invoke("GetTerminalSettings", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "GetTerminalMessages", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public TerminalMessagesResponse GetTerminalMessages(BaseRequest request) {
            return (TerminalMessagesResponse)Invoke("GetTerminalMessages", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "GetItems", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ItemsResponse GetItems(ItemsRequest request) {
            return (ItemsResponse)Invoke("GetItems", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "GetAPL", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public APLResponse GetAPL(APLRequest request) {
            return (APLResponse)Invoke("GetAPL", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "GetHCL", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public HCLResponse GetHCL(HCLRequest request) {
            return (HCLResponse)Invoke("GetHCL", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "GetBEN", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public BENResponse GetBEN(BENRequest request) {
            return (BENResponse)Invoke("GetBEN", new object[] { request })[0];
        }

        [SoapDocumentMethod(Namespace + "SendTransactions", RequestNamespace=Namespace, ResponseNamespace=Namespace, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public BaseResponse SendTransactions(SendTransactionRequest request) {
            return (BaseResponse)Invoke("SendTransactions", new object[] { request })[0];
        }
    }
}
