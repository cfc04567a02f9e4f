// The proxy of the gateway's older API (before 5) that k_BraleZo calls: RequestNoCardRead with
// the BraleZoResult of this namespace. Pay3 beside it is another version of the service (other
// XML namespace, no RequestNoCardRead). Its address in the repository is Pay3's; the plug-in's
// settings can point it elsewhere.
namespace BraleZo.BraleZo {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Pay2", Namespace="http://bralezo.com/2002/2/")]
    public partial class Pay2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public Pay2() {
            this.Url = "https://www.bralezo.net/Gateway/MXG/service/_2005_08_v4_0_0/pay.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/2/RequestNoCardRead", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult RequestNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardExpiryYYMM, string CardStripe, string Amount, string Currency, string MerchantRef, string MerchantCategory) {
            object[] results = this.Invoke("RequestNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardExpiryYYMM,
                        CardStripe,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory});
            return ((BraleZoResult)(results[0]));
        }
    }
}
