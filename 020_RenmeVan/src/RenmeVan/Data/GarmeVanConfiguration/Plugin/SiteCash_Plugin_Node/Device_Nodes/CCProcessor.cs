/*
 * Settings models for card gateways. Gateway is the base class: LoadDevices reflects over its own
 * assembly and creates every type that implements ICCGateway with its parameterless constructor.
 * It caches those instances in a static dictionary keyed by clsid, which CCGatewayConverter uses
 * to pick the concrete type for each stored element. Every gateway subclass hard-codes its clsid
 * and sets its defaults in its constructor, so registry prototypes and freshly deserialized
 * objects start out alike. The small node classes carry the attribute and text pairs that several
 * gateways share.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using RenmeVan.Data.GarmeVanConfiguration;
using RenmeVan.Data.DefaultParts;
using RenmeVan.Validation;
using System.Windows.Forms;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes{
    public class Gateway
    {
        [JsonIgnore]
        static Dictionary<string, Gateway> gateways = null;

        [JsonProperty("@clsid")]
        public virtual string clsid { get; set; }

        /// <summary>
        /// After the first call, the same dictionary and prototype instances are returned, so
        /// changes made to them are seen by every later caller, including Default.
        /// </summary>
        public static Dictionary<string, Gateway> LoadDevices()
        {
            if (gateways != null)
                return gateways;

            var result = new Dictionary<string, Gateway>();

                Assembly thisAssembly = Assembly.GetAssembly(typeof(Gateway));
                // Only types in the assembly that declares Gateway are found, and each needs a
                // public parameterless constructor.
                foreach (var type in thisAssembly.GetTypes())
                    if (type.GetInterface(typeof(ICCGateway).FullName) != null)
                    {
                        // The prototype is used only for its clsid here and, later, for its
                        // runtime type.
                        var gateway = Activator.CreateInstance(type) as Gateway;
                        // Add throws on a duplicate key, so every gateway type must report a
                        // distinct clsid. Constructors run here, so values such as a computer-name
                        // terminal id are captured at first load.
                        result.Add(gateway.clsid, gateway);
                    }

            gateways = result;
            return result;

        }

        [JsonIgnore]
        public static Dictionary<string, Gateway> Default
        {
            // This returns the same cached dictionary as LoadDevices and builds it on first
            // access.
            get { return LoadDevices(); }
        }
    }

    public class CCPassword 
    {
        /// <summary>
        /// Written as an attribute beside the password text.
        /// </summary>
        [JsonProperty("@size")]
        public int size { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }
    }

    public class MD5Secret
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        public int size { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }
    }

    public class CCEnabledNode
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }
    }

    public class CSCOrderInfo
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }

        /// <summary>
        /// Order info text defaults to "GarmeVan" and starts disabled.
        /// </summary>
        public CSCOrderInfo() : this("GarmeVan") { }

        public CSCOrderInfo(string textA) 
        {
            text = textA;
        }

    }

    public class CCSecureTrading : Gateway, ICCGateway
    {

        [JsonProperty("@clsid")]
        public override string clsid { get { return "23bc2233-b1ed-49b5-8bf7-c70a193a00db"; } set { } }

        /// <summary>
        /// A property without JsonProperty serializes under its C# name, for example
        /// "sendconfirmationmail".
        /// </summary>
        public bool sendconfirmationmail { get; set; }

        public string merchantsitereference { get; set; }
        public string merchantmailaddress { get; set; }
        public string merchantalias { get; set; }
        public CCPassword password { get; set; }
        public int settlementday { get; set; }

        [JsonProperty("cvc-enabled")]
        public bool cvcenabled { get; set; }

        /// <summary>
        /// The constructor does not create this node, so it stays null unless it is present in the
        /// JSON or assigned.
        /// </summary>
        [JsonProperty("order-info")]
        public CSCOrderInfo orderinfo { get; set; }

        public bool mastercard { get; set; }
        public bool visa { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; } 

        public bool delta { get; set; }
        public bool jcb { get; set; } 
        public bool dinersclub { get; set; } 
        public bool discover { get; set; } 

        /// <summary>
        /// Only mastercard, visa, jcb and americanexpress start enabled; delta, dinersclub,
        /// discover and cvcenabled start false.
        /// </summary>
        public CCSecureTrading()
        {
            settlementday = 1;
            mastercard = true;
            visa = true;
            jcb = true;
            americanexpress = true;
            password = new CCPassword();
        }
    }

    public class CCCardia : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "2ebd9594-45a5-47f3-a439-4525a6cd193f"; } set { } }

        [JsonProperty("merchant-token")]
        public string merchanttoken { get; set; }

        public string store{ get; set; }

        public bool mastercard { get; set; }
        public bool visa { get; set; }

        public bool debug { get; set; }

        [JsonProperty("no-payout")]
        public bool nopayout { get; set; }

        /// <summary>
        /// Only visa starts enabled; mastercard, debug and nopayout start false.
        /// </summary>
        public CCCardia()
        {
            visa = true;
        }
    }

    public class CCSecurePay : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "2ebf9c53-12e4-490e-a9d5-183332febcf0"; } set { } }

        [JsonProperty("test-mode")]
        public bool testmode { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }
        public bool visa { get; set; }
        public bool mastercard { get; set; }
        public bool dinersclub { get; set; }
        public bool jcb { get; set; }

        [JsonProperty("login-id")]
        public string loginid { get; set; }
        public CCPassword password { get; set; }

        /// <summary>
        /// All five card types start enabled and testmode starts false.
        /// </summary>
        public CCSecurePay()
        {
            americanexpress = true;
            visa = true;
            mastercard = true;
            dinersclub = true;
            jcb = true;
            password = new CCPassword();
        }
    }

    public class CCGenericGateway : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "356f4218-1c9d-40dd-95cb-000df330480b"; } set { } }

        public string username { get; set; }
        public CCPassword password { get; set; }
        public string terminalid { get; set; }
        public string gateway { get; set; }

        public CCGenericGateway()
        {
            password = new CCPassword();
            // The terminal id defaults to the local computer name as Windows Forms reports it at
            // construction.
            terminalid = SystemInformation.ComputerName.ToString();
            gateway = "GenericGateway";
        }
    }

    public class CCAuthorizeNet : Gateway, ICCGateway 
    {

        [JsonProperty("@clsid")]
        public override string clsid { get { return "8abb5f16-9ca7-4974-ac29-5cf2aaa49c25"; } set { } }

        [JsonProperty("test-mode")]
        public bool testmode { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool visa { get; set; }
        public bool discover { get; set; }
        public bool mastercard { get; set; }
        public bool dinersclub { get; set; }
        public bool jcb { get; set; }

        [JsonProperty("login-id")]
        public string loginid { get; set; }
        public CCPassword password { get; set; }

        [JsonProperty("md5-secret-value")]
        public MD5Secret md5secretvalue { get; set; }

        [JsonProperty("referer-url")]
        public CCEnabledNode refererurl { get; set; }
        /// <summary>
        /// description has no JsonProperty, so it keeps its C# name while its siblings use dashed
        /// names.
        /// </summary>
        public CCEnabledNode description { get; set; }

        [JsonProperty("use-card-present")]
        public CCEnabledNode usecardpresent { get; set; }
    

        /// <summary>
        /// All six card types start enabled and testmode starts false.
        /// </summary>
        public CCAuthorizeNet()
        {
            americanexpress = true;
            visa = true;
            discover = true;
            mastercard = true;
            dinersclub = true;
            jcb = true;
            // Each nested node is created up front, so callers can set enabled or text on it
            // without a null check.
            md5secretvalue = new MD5Secret();
            refererurl = new CCEnabledNode();
            description = new CCEnabledNode();
            usecardpresent = new CCEnabledNode();
            password = new CCPassword();
        }
    }

    public class CCNit : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "a87ce44d-0ff8-43e4-aba9-47bcde4cf73c"; } set { } }

        public string username { get; set; }
        public CCPassword password { get; set; }
        public bool spregisterservice { get; set; }
        public bool rfidregisterservice { get; set; }
        public string terminalid { get; set; }

        public CCNit()
        {
            // This uses the same computer-name default as CCGenericGateway; both service flags
            // start false.
            terminalid = SystemInformation.ComputerName.ToString();
            password = new CCPassword();
            
        }
    }

    public class CCPaymentExpress : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "acb6bc0b-5611-4997-a33f-840873f91788"; } set { } }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }
        public bool visa { get; set; }
        public bool mastercard { get; set; }
        public bool dinersclub { get; set; }
        public bool jcb { get; set; }
        public bool discover { get; set; }

        [JsonProperty("cvc-enabled")]
        public bool cvcenabled { get; set; }

        [JsonProperty("login-id")]
        public string loginid { get; set; }
        public CCPassword password { get; set; }
        public CCEnabledNode comment { get; set; }

        /// <summary>
        /// All six card types and cvcenabled start enabled.
        /// </summary>
        public CCPaymentExpress()
        {
            americanexpress = true;
            visa = true;
            mastercard = true;
            dinersclub = true;
            jcb = true;
            discover = true;
            cvcenabled = true;
            password = new CCPassword();
            comment = new CCEnabledNode();
        }
    }

    /// <summary>
    /// Like CCEnabledNode, but with an extra "autotext-enabled" element.
    /// </summary>
    public class IPaymentComment
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }

        [JsonProperty("autotext-enabled")]
        public bool autotextenabled { get; set; }
    }

    public class CCIPayment : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "adfb2c91-fced-4201-8c81-142be7bd4ab3"; } set { } }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }
        public bool visa { get; set; }
        /// <summary>
        /// Named diners here, so it serializes as "diners" rather than "dinersclub" as in the other
        /// gateways that have this flag.
        /// </summary>
        public bool diners { get; set; }
        public bool mastercard { get; set; }
        public bool jcb { get; set; }

        [JsonProperty("account-id")]
        public string accountid { get; set; }

        [JsonProperty("user-id")]
        public string userid { get; set; }

        [JsonProperty("disable-fraud-detection")]
        public bool disablefrauddetection { get; set; }

        public CCPassword password { get; set; }
        public IPaymentComment comment { get; set; }

        [JsonProperty("invoice-text")]
        public CCEnabledNode invoicetext { get; set; }

        [JsonProperty("cvc-enabled")]
        public bool cvcenabled { get; set; }

        /// <summary>
        /// All five card types start enabled; cvcenabled and disablefrauddetection start false.
        /// </summary>
        public CCIPayment()
        {
            americanexpress = true;
            visa = true;
            diners = true;
            mastercard = true;
            jcb = true;
            invoicetext = new CCEnabledNode();
            comment = new IPaymentComment();
            password = new CCPassword();
        }
    }

    public class CCVeriSign : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "b9bae269-bad6-41eb-a84f-fdfc938cb93a"; } set { } }

        public string vendor { get; set; }
        public string partner { get; set; }
        public string user { get; set; }
        public CCEnabledNode comment { get; set; }
        public CCPassword password { get; set; }

        [JsonProperty("test-mode")]
        public bool testmode { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool visa { get; set; }
        public bool discover { get; set; }
        public bool mastercard { get; set; }
        public bool dinersclub { get; set; }
        public bool jcb { get; set; }

        [JsonProperty("cvc-enabled")]
        public bool cvcenabled { get; set; }

        /// <summary>
        /// The nested nodes are created first, then all six card types and cvcenabled are enabled;
        /// testmode starts false.
        /// </summary>
        public CCVeriSign()
        {
            comment = new CCEnabledNode();
            password = new CCPassword();
            americanexpress = true;
            visa = true;
            discover = true;
            mastercard = true;
            dinersclub = true;
            jcb = true;
            cvcenabled = true;
        }
    }


    public class CCBraleZo : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "b7fdd11d-3a19-4140-8cb8-8083e5af24e0"; } set { } }

        [JsonProperty("merchant-id")]
        public string merchantid { get; set; }

        [JsonProperty("validation-code")]
        public string validationcode { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool visa { get; set; }
        public bool dinersclub { get; set; }
        public bool mastercard { get; set; }
        public bool dancard { get; set; }

        /// <summary>
        /// The flag and the category text are separate elements; the constructor leaves the flag
        /// false and the text null.
        /// </summary>
        [JsonProperty("merchant-cat-enabled")]
        public bool merchantcatenabled { get; set; }

        [JsonProperty("merchant-cat")]
        public string merchantcat { get; set; }

        /// <summary>
        /// All five card types start enabled.
        /// </summary>
        public CCBraleZo()
        {
            americanexpress = true;
            visa = true;
            dinersclub = true;
            mastercard = true;
            dancard = true;
        }
    }

    public class CCCardEase : Gateway, ICCGateway
    {
        [JsonProperty("@clsid")]
        public override string clsid { get { return "d24ddd3c-64c6-4678-bba5-b7c2e9a8f605"; } set { } }

        [JsonProperty("terminal-id")]
        public string terminalid { get; set; }

        [JsonProperty("api-token")]
        public string apitoken { get; set; }

        [JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool visa { get; set; }
        public bool mastercard { get; set; }

        public bool dinersclub { get; set; }
        public bool jcb { get; set; }

        [JsonProperty("test-mode")]
        public bool testmode { get; set; }

        [JsonProperty("gateway-url")]
        public string gatewayurl { get; set; }

        /// <summary>
        /// Unlike the other gateways with a test-mode flag, this one starts with testmode true and
        /// gatewayurl already set to a fixed address.
        /// </summary>
        public CCCardEase()
        {
            americanexpress = true;
            visa = true;
            mastercard = true;
            dinersclub = true;
            jcb = true;
            testmode = true;
            gatewayurl = "https://test.cardeasexml.com/generic.cex";
        }
    }
}
