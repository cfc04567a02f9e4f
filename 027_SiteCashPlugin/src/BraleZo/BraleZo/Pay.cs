/*
 * Client proxy for a SOAP payment service, built on SoapHttpClientProtocol, plus the XML-mapped
 * result classes its calls return. Each operation comes as three methods: a blocking call, and a
 * Begin/End pair in which the IAsyncResult from Begin must be handed to the matching End to get
 * the result or any error. Every call packs its arguments into an object array in signature order.
 * The base class then sends them as a wrapped document-literal request to Url, and the first
 * element of the returned array is cast to the declared result type. The result classes form a
 * chain, BraleZoResult1 to BraleZoResultEx to BraleZoResult3D, so a reply can deserialize to a
 * more derived type than the one declared.
 */
namespace BraleZo.BraleZo {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Pay3", Namespace="http://bralezo.com/2003/3/")]
    public partial class Pay3 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Only sets the default endpoint; Url is a settable base-class property, so a caller can
        /// point the proxy at another host before making calls.
        /// </summary>
        public Pay3() {
            this.Url = "https://www.bralezo.net/Gateway/MXG/service/_2005_08_v4_0_0/pay.asmx";
        }
        
        /// <summary>
        /// Document-literal and wrapped: the request body is one element named after the operation,
        /// in the RequestNamespace, with one child element per parameter, while the SOAPAction
        /// header carries the separate action URI given first.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/Request3DsNoCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult3D Request3DsNoCardRead(string eMerchantID, string ValidationCode, string PaymentDoneUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string DeviceCategory) {
            // Invoke finds this method's SOAP metadata by the name passed, so that string must
            // equal the method name, and it pairs array entries with parameters by position;
            // reordering either side sends values under the wrong element names. A SOAP fault
            // surfaces as a thrown SoapException, not as a result.
            object[] results = this.Invoke("Request3DsNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentDoneUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        DeviceCategory});
            // Index 0 holds the deserialized return element; the cast throws InvalidCastException
            // if the reply is not a BraleZoResult3D.
            return ((BraleZoResult3D)(results[0]));
        }
        
        /// <summary>
        /// Returns at once; callback runs when the call completes and asyncState comes back through
        /// IAsyncResult.AsyncState. Arguments must be in the same order as in the blocking variant.
        /// </summary>
        public System.IAsyncResult BeginRequest3DsNoCardRead(string eMerchantID, string ValidationCode, string PaymentDoneUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string DeviceCategory, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Request3DsNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentDoneUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        DeviceCategory}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the call started by BeginRequest3DsNoCardRead finishes and rethrows any
        /// error it hit; the result is unpacked as in the blocking call.
        /// </summary>
        public BraleZoResult3D EndRequest3DsNoCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult3D)(results[0]));
        }
        
        /// <summary>
        /// Same wrapping as Request3DsNoCardRead, but the reply maps to BraleZoResult1 and the
        /// request carries TxID and DccTxID where that call has DeviceCategory.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestDccNoCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult1 RequestDccNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string TxID, string DccTxID) {
            // TxID and DccTxID come last, after MerchantCategory, matching their place in the
            // signature.
            object[] results = this.Invoke("RequestDccNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID});
            // The cast accepts BraleZoResult1 and, through its XmlInclude list, BraleZoResultEx or
            // BraleZoResult3D.
            return ((BraleZoResult1)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestDccNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string TxID, string DccTxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestDccNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID}, callback, asyncState);
        }
        
        public BraleZoResult1 EndRequestDccNoCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult1)(results[0]));
        }
        
        /// <summary>
        /// Card-read variant: Track2 replaces CardNumber and the two CardProperty values, and
        /// Amount and Currency move ahead of it, so the argument order differs from
        /// RequestDccNoCardRead.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestDccCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult1 RequestDccCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory, string TxID, string DccTxID) {
            object[] results = this.Invoke("RequestDccCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID});
            return ((BraleZoResult1)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestDccCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory, string TxID, string DccTxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestDccCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID}, callback, asyncState);
        }
        
        public BraleZoResult1 EndRequestDccCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult1)(results[0]));
        }
        
        /// <summary>
        /// Status lookup by the service's transaction ID; the reply type BraleZoResultEx adds card
        /// details such as BIN and CardType to the base result fields.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByTxIDEx", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResultEx GetStatusByTxIDEx(string eMerchantID, string ValidationCode, string TxID) {
            object[] results = this.Invoke("GetStatusByTxIDEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID});
            return ((BraleZoResultEx)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByTxIDEx(string eMerchantID, string ValidationCode, string TxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByTxIDEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID}, callback, asyncState);
        }
        
        public BraleZoResultEx EndGetStatusByTxIDEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResultEx)(results[0]));
        }
        
        /// <summary>
        /// Same lookup keyed by MerchantRef; only the name of the third request element differs
        /// from GetStatusByTxIDEx.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByMerchantRefEx", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResultEx GetStatusByMerchantRefEx(string eMerchantID, string ValidationCode, string MerchantRef) {
            object[] results = this.Invoke("GetStatusByMerchantRefEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef});
            return ((BraleZoResultEx)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByMerchantRefEx(string eMerchantID, string ValidationCode, string MerchantRef, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByMerchantRefEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef}, callback, asyncState);
        }
        
        public BraleZoResultEx EndGetStatusByMerchantRefEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResultEx)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2002/2/")]
    public partial class BraleZoResult {
        
        /// <summary>
        /// This type lives in a different XML namespace from BraleZoResult1, so the serializer
        /// treats the two as unrelated despite identical fields.
        /// </summary>
        public string TxID;
        
        public string AuthorisationCode;
        
        public string RedirectURL;
        
        /// <summary>
        /// Amounts are kept as strings, so any numeric parsing and its culture rules are left to
        /// the caller.
        /// </summary>
        public string AuthoriseAmount;
        
        public string CaptureAmount;
        
        public string Currency;
        
        public string MerchantRef;
        
        public string MerchantCategory;
        
        /// <summary>
        /// Value type: if the response omits this element the serializer leaves it at 0, so a 0
        /// cannot be told apart from a missing code.
        /// </summary>
        public int ReturnCode;
        
        public string ReturnText;
        
        public string TxState;
        
        public string TxStateText;
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResultEx))]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BraleZoResult", Namespace="http://bralezo.com/2003/3/")]
    public partial class BraleZoResult1 {
        
        /// <summary>
        /// Mapped onto the XML type name BraleZoResult in the 2003 namespace. The XmlInclude
        /// attributes above let a response carry a derived result type in place of the base.
        /// </summary>
        public string TxID;
        
        public string AuthorisationCode;
        
        public string RedirectURL;
        
        public string AuthoriseAmount;
        
        public string CaptureAmount;
        
        public string Currency;
        
        public string MerchantRef;
        
        public string MerchantCategory;
        
        /// <summary>
        /// Same rule as in BraleZoResult: a missing ReturnCode element reads as 0.
        /// </summary>
        public int ReturnCode;
        
        public string ReturnText;
        
        public string TxState;
        
        public string TxStateText;
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2003/3/")]
    public partial class BraleZoResultEx : BraleZoResult1 {
        
        /// <summary>
        /// Fields declared here are serialized after all inherited BraleZoResult1 fields, since
        /// XmlSerializer writes base members first.
        /// </summary>
        public string BIN;
        
        public string CaptureCurrency;
        
        public string DccTxID;
        
        /// <summary>
        /// Defaults to false when the element is missing from the reply.
        /// </summary>
        public bool IsKeyed;
        
        public string CardType;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2003/3/")]
    public partial class BraleZoResult3D : BraleZoResultEx {
        
        /// <summary>
        /// Distinct from the inherited RedirectURL: XML element names are case-sensitive, so
        /// RedirectUrl and RedirectURL map to two different elements, and either one may be the one
        /// filled.
        /// </summary>
        public string RedirectUrl;
        
        /// <summary>
        /// PAReq, TermUrl and MD are only mapped from the reply; this class does nothing else with
        /// them.
        /// </summary>
        public string PAReq;
        
        public string TermUrl;
        
        public string MD;
    }
}
