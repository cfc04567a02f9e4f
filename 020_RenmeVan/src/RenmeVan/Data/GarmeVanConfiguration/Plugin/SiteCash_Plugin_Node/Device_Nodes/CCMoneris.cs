/*
 * Configuration node for another card-payment gateway on Gateway and ICCGateway, with a fixed
 * clsid: the setter discards its input, so only the constant is ever written.
 */
namespace RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes
{
    public class CCMoneris : Gateway, ICCGateway
    {
        [Newtonsoft.Json.JsonProperty("@clsid")]
        public override string clsid
        {
            get
            {
                return "d6d4f1c7-6b3f-42e4-8de7-95c1549a2a7f";
            }
            set { }            
        }

        /// <summary>
        /// Creates apitoken so it is never null on a new node, and turns four card flags on.
        /// testmode and customeridenabled start false, and the string settings start null.
        /// </summary>
        public CCMoneris()
        {
            apitoken = new CCPassword();
            americanexpress = true;
            visa = true;
            mastercard = true;
            dinersclub = true;
        }

        [Newtonsoft.Json.JsonProperty("store-id")]
        public string storeid { get; set; }

        [Newtonsoft.Json.JsonProperty("api-token")]
        public CCPassword apitoken { get; set; }

        public string filial { get; set; }

        [Newtonsoft.Json.JsonProperty("test-mode")]
        public bool testmode { get; set; }

        [Newtonsoft.Json.JsonProperty("american-express")]
        public bool americanexpress { get; set; }

        public bool visa { get; set; }

        public bool mastercard { get; set; }

        public bool dinersclub { get; set; }

        public bool customeridenabled { get; set; }

        public string customerid { get; set; }
    }
}
