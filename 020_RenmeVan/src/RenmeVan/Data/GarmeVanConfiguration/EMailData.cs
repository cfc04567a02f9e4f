/*
 * Defines the e-mail settings and their nested authentication settings, mapped to JSON names and
 * checked with the Custom* validation attributes. The constructors fill placeholder defaults and
 * create SmtpAuthData and Signature up front, so the nested objects exist before a view reads
 * them. The JsonIgnore properties derive view state from stored numbers: an option and an SSL flag
 * from the auth method code, and booleans from the signature type and the action.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;
using System.Web.Mvc;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SmtpAuthData
    {
        public SmtpAuthData()
        {
            enabled = false;
            method = 2;
            server = "pop.server";
            serverport = 110;
            user = "username";
            pass = new OptionalEncryptedPasswordString();
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@method")]
        public int method { get; set; }

        [JsonProperty]
        [CustomRequired]
        public string server { get; set; }

        [CustomRange(1, 65535, ErrorMessage = "12321")]
        [CustomRequired]
        [JsonProperty("server-port")]
        public int serverport { get; set; }

        [JsonProperty]
        [CustomRequired]
        public string user { get; set; }

        [JsonProperty]
        public OptionalEncryptedPasswordString pass { get; set; }

        /// <summary>
        /// Read-only view of method. Codes above 3 are shifted down by 2, so 4 gives 2 and 5 gives
        /// 3, while 0 to 3 pass through unchanged.
        /// </summary>
        [JsonIgnore]
        public int methodoption
        {
            get
            {
                int i = method;
                if (i > 3)
                    i = i - 2;
                return i;
            }
        }

        /// <summary>
        /// True only for method codes above 3. Methods 2 and 4 therefore share methodoption 2 and
        /// differ only in this flag.
        /// </summary>
        [JsonIgnore]
        public bool useSsl
        {
            get
            {
                return (method > 3);
            }
        }
    }

    public class EMailData
    {
        public EMailData()
        {
            enabled = false;
            action = 0;
            smtpserver = "mail.server";
            smtpport = 25;
            accountowner = "account@domain";
            displayname = "GarmeVan Terminal";
            mailtoenabled = true;
            charset = 28591;
            smtpauth = new SmtpAuthData();

            customurl = "http://";
            recipient = "example@email.com";
            signature = new Signature();
        }

       [JsonProperty("@enabled")]
       public bool enabled { get; set; }

       [JsonProperty]
       public int action { get; set; }

        [CustomRequired(ErrorMessage = "12320")]
        [JsonProperty("smtp-server")]
        public string smtpserver { get; set; }

        [CustomRange(1, 65535, ErrorMessage = "12321")]
        [JsonProperty("smtp-port")]
        public int smtpport { get; set; }

        /// <summary>
        /// The character classes list lower-case letters only, and the address must end in a dot
        /// followed by 2 to 4 letters.
        /// </summary>
        [CustomRegularExpression(@"^[a-z0-9_\+-]+(\.[a-z0-9_\+-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,4})$", ErrorMessage="1008")]
        [CustomRequired]
        [JsonProperty("account-owner")]
        public string accountowner { get; set; }

        [JsonProperty("display-name")]
        public string displayname { get; set; }

        [JsonProperty("mailto-enabled")]
        public bool mailtoenabled { get; set; }

        [JsonProperty]
        public int charset { get; set; }

        [JsonProperty("smtp-auth")]
        public SmtpAuthData smtpauth { get; set; }

        [CustomRegularExpression(@"((https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)")]
        //visibilty of control is handled on client side by jQuery
        //the URL syntax is not validated from jquery if the url is invisible
        //the alert box informs the user of this - we do need to serverside validate this
        //as there are attributes which control visibility (usually having 3 states)
        [JsonProperty("custom-url")]
        [CustomRequired]
        public string customurl { get; set; }

        [CustomRequired]
        [JsonProperty("recipient")]
        public string recipient { get; set; }

        [JsonProperty("signature")]
        public Signature signature { get; set; }

        [CustomRequired]
        [JsonProperty("custom-signature")]
        public string customsignature { get; set; }

        //values needed for views to trigger gui events
        [JsonIgnore]
        public bool hasSignature {
            // Relies on signature being non-null, which the constructor ensures. If
            // deserialization sets it to null, this line throws.
            get { return (signature.type != 0); }
            // Turning the flag off sets the type to 0. Turning it on keeps an existing non-zero
            // type (3 stays 3) and picks 1 only when the type was 0.
            set {
                if (!value)
                    signature.type = 0;
                else
                    if (signature.type == 0)
                        signature.type = 1;
            }
        }

        [JsonIgnore]
        public bool showButton
        {
            get { return (action != 0); }
            // Only clearing has an effect. Setting false resets action to 0; setting true leaves
            // action unchanged, so with action 0 the getter still returns false.
            set {
                if (!value)
                    action = 0;
            }
        }
    }
}
