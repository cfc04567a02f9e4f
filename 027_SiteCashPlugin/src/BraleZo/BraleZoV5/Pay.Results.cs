// The result types and completed-event types of the API 5 gateway proxy (Pay.cs), which the
// generated file lacks: the results as in the older proxy (../BraleZo/Pay.cs) in this API's XML
// namespace, the 3-D Secure result with the bank page's address (ACSUrl).
namespace BraleZo.BraleZoV5 {
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResultEx))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/5.0/2009/11/5.0.0/")]
    public partial class BraleZoResult {
        /// <summary>
        /// XmlSerializer writes and reads these public fields as elements named after the fields,
        /// in this type's namespace. Renaming a field stops it from matching the service's
        /// messages.
        /// </summary>
        public string TxID;
        public string AuthorisationCode;
        public string RedirectURL;
        /// <summary>
        /// Amounts and currency stay as the service's text, and nothing here parses them.
        /// </summary>
        public string AuthoriseAmount;
        public string CaptureAmount;
        public string Currency;
        public string MerchantRef;
        public string MerchantCategory;
        /// <summary>
        /// If the response has no ReturnCode element, this stays 0. A non-numeric value makes
        /// deserialization throw.
        /// </summary>
        public int ReturnCode;
        public string ReturnText;
        public string TxState;
        public string TxStateText;
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/5.0/2009/11/5.0.0/")]
    public partial class BraleZoResultEx : BraleZoResult {
        public string BIN;
        public string CaptureCurrency;
        public string DccTxID;
        public bool IsKeyed;
        public string CardType;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/5.0/2009/11/5.0.0/")]
    public partial class BraleZoResult3D : BraleZoResultEx {
        /// <summary>
        /// These are the 3-D Secure values. The cardholder's browser posts PAReq and MD to the bank
        /// page at ACSUrl, and that page posts its answer back to TermUrl.
        /// </summary>
        public string ACSUrl;
        public string PAReq;
        public string TermUrl;
        public string MD;
    }
    
    /// <summary>
    /// This is the handler signature for the proxy's completion event of the asynchronous
    /// Request3DsNoCardRead call.
    /// </summary>
    public delegate void Request3DsNoCardReadCompletedEventHandler(object sender, Request3DsNoCardReadCompletedEventArgs e);
    
    public partial class Request3DsNoCardReadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        /// <summary>
        /// The constructor is internal, so only code in this assembly creates these arguments. The
        /// proxy's results array holds the operation's return value at index 0.
        /// </summary>
        internal Request3DsNoCardReadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult3D Result {
            get {
                // If the call failed, this throws the call's error wrapped in a
                // TargetInvocationException. If it was cancelled, it throws
                // InvalidOperationException. Check Error and Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                // The cast succeeds for the declared type or any derived one. Any other object in
                // results[0] throws InvalidCastException, and a null passes through as null.
                return ((BraleZoResult3D)(this.results[0]));
            }
        }
    }
    
    public delegate void CompletePay3DSCompletedEventHandler(object sender, CompletePay3DSCompletedEventArgs e);
    
    public partial class CompletePay3DSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal CompletePay3DSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Completing 3-D Secure returns the 3-D result type, like the request, so the 3-D fields
        /// stay available.
        /// </summary>
        public BraleZoResult3D Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult3D)(this.results[0]));
            }
        }
    }
    
    public delegate void RequestNoCardReadByTxIDCompletedEventHandler(object sender, RequestNoCardReadByTxIDCompletedEventArgs e);
    
    public partial class RequestNoCardReadByTxIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RequestNoCardReadByTxIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Each of the following completion arguments works like the Request3DsNoCardRead arguments
        /// above. Only the declared result type differs.
        /// </summary>
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void RequestNoCardReadCompletedEventHandler(object sender, RequestNoCardReadCompletedEventArgs e);
    
    public partial class RequestNoCardReadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RequestNoCardReadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void RequestCardReadCompletedEventHandler(object sender, RequestCardReadCompletedEventArgs e);
    
    public partial class RequestCardReadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RequestCardReadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void ReverseByTxIDCompletedEventHandler(object sender, ReverseByTxIDCompletedEventArgs e);
    
    public partial class ReverseByTxIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ReverseByTxIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void CompleteReferralCompletedEventHandler(object sender, CompleteReferralCompletedEventArgs e);
    
    public partial class CompleteReferralCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal CompleteReferralCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The referral result is read as the extended type, so card details such as BIN and
        /// CardType can be filled in.
        /// </summary>
        public BraleZoResultEx Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResultEx)(this.results[0]));
            }
        }
    }
    
    public delegate void RequestDccNoCardReadCompletedEventHandler(object sender, RequestDccNoCardReadCompletedEventArgs e);
    
    public partial class RequestDccNoCardReadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RequestDccNoCardReadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void RequestDccCardReadCompletedEventHandler(object sender, RequestDccCardReadCompletedEventArgs e);
    
    public partial class RequestDccCardReadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RequestDccCardReadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void GetStatusByTxIDCompletedEventHandler(object sender, GetStatusByTxIDCompletedEventArgs e);
    
    public partial class GetStatusByTxIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetStatusByTxIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void GetStatusByMerchantRefCompletedEventHandler(object sender, GetStatusByMerchantRefCompletedEventArgs e);
    
    public partial class GetStatusByMerchantRefCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetStatusByMerchantRefCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResult)(this.results[0]));
            }
        }
    }
    
    public delegate void GetStatusByTxIDExCompletedEventHandler(object sender, GetStatusByTxIDExCompletedEventArgs e);
    
    public partial class GetStatusByTxIDExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetStatusByTxIDExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The "Ex" status queries return the extended result. The plain ones return only the base
        /// fields, even if the object is of a derived type.
        /// </summary>
        public BraleZoResultEx Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResultEx)(this.results[0]));
            }
        }
    }
    
    public delegate void GetStatusByMerchantRefExCompletedEventHandler(object sender, GetStatusByMerchantRefExCompletedEventArgs e);
    
    public partial class GetStatusByMerchantRefExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetStatusByMerchantRefExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BraleZoResultEx Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BraleZoResultEx)(this.results[0]));
            }
        }
    }
}
