/*
 * Configuration node for one card-payment gateway, built on Gateway and ICCGateway. Its clsid is
 * fixed. The constructor turns every accepted-card flag on and creates the password and both MD5
 * secrets, so these exist before they are edited.
 */
namespace RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes
{
    public class CCDibs : Gateway, ICCGateway
    {
        /// <summary>
        /// The getter returns a constant and the setter discards its input. A clsid read from JSON
        /// never replaces it, so the same string is always written.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("@clsid")]
        public override string clsid
        {
            get
            {
                return "d3c72930-ef4b-40a7-ae81-869cbd55d762";
            }
            set { }            
        }

        /// <summary>
        /// Leaves the card-verification flag off. merchanttoken, loginid and md5 keep their type
        /// defaults: null, null and false.
        /// </summary>
        public CCDibs()
        {
            allcards = true;
            visa = true;
            mastercard = true;
            americanexpress = true;
            dinersclub = true;
            jcb = true;
            solo = true;
            dancard = true;
            cvcenabled = false;
            password = new CCPassword();
            md5secretvalue1 = new MD5Secret();
            md5secretvalue2 = new MD5Secret();
        }

        [Newtonsoft.Json.JsonProperty("merchant-token")]
        public string merchanttoken { get; set; }

        [Newtonsoft.Json.JsonProperty("all-cards")]
        public bool allcards { get; set; }

        public bool visa { get; set; }

        public bool mastercard { get; set; }

        [Newtonsoft.Json.JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool dinersclub { get; set; }

        public bool jcb { get; set; }

        public bool solo { get; set; }

        public bool dancard { get; set; }

        [Newtonsoft.Json.JsonProperty("cvc-enabled")]
        public bool cvcenabled { get; set; }

        [Newtonsoft.Json.JsonProperty("login-id")]
        public string loginid { get; set; }

        public CCPassword password { get; set; }

        public bool md5 { get; set; }

        [Newtonsoft.Json.JsonProperty("md5-secret-value1")]
        public MD5Secret md5secretvalue1 { get; set; }

        [Newtonsoft.Json.JsonProperty("md5-secret-value2")]
        public MD5Secret md5secretvalue2 { get; set; }
    }
}
