/*
 * Defines the URL scheme table: one SchemeData per scheme name with a description and an allowed
 * flag, plus a separate defaultallowed flag. A new SchemesData starts with a built-in table of 90
 * schemes, most of them disallowed, which the configuration can then edit row by row.
 */
#region Using directives
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Newtonsoft.Json;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// One row of the scheme table. In the defaults the name is the bare scheme, without ":" or
    /// "//", unlike the prefixes in ProtocolsData.
    /// </summary>
    public class SchemeData
    {
        /// <summary>
        /// Scheme name as it appears before the colon, for example "http" or "mailto".
        /// </summary>
        [JsonProperty("@name")]
        public String name { get; set; }

        /// <summary>
        /// Free text for display only; three of the default rows leave it empty.
        /// </summary>
        [JsonProperty("@desc")]
        public String desc { get; set; }

        /// <summary>
        /// Per-scheme permission; no constructor assigns it, so it is false unless set.
        /// </summary>
        [JsonProperty("@allowed")]
        public bool allowed { get; set; }
    }

    public class SchemesData
    {
        /// <summary>
        /// Each instance builds its own fresh array and row objects, so two instances never share
        /// rows.
        /// </summary>
        public SchemesData()
        {
            // Kept apart from every row's allowed flag; a new instance starts with it false.
            defaultallowed = false;
            // Built-in table of 90 rows in a fixed order with no repeated names, so a lookup by
            // name finds at most one row. 15 rows start allowed, among them http, https, file,
            // ftp, mailto and javascript; the rest start disallowed.
            scheme = new SchemeData[]{
                new SchemeData(){name="http", desc="Hypertext Transfer Protocol", allowed=true},
                new SchemeData(){name="https", desc="Hypertext Transfer Protocol Secure", allowed=true},
                new SchemeData(){name="file", desc="Host-specific file names", allowed=true},
                new SchemeData(){name="ftp", desc="File Transfer Protocol", allowed=true},
                new SchemeData(){name="gopher", desc="The Gopher Protocol", allowed=true},
                new SchemeData(){name="mailto", desc="Electronic mail address", allowed=true},
                new SchemeData(){name="news", desc="USENET news", allowed=false},
                new SchemeData(){name="nntp", desc="USENET news using NNTP access", allowed=false},
                new SchemeData(){name="telnet", desc="Reference to interactive sessions", allowed=false},
                new SchemeData(){name="res", desc="Microsoft's Res Protocol: Specifies a resource that will be obtained from a module", allowed=true},
                new SchemeData(){name="ms-help", desc="Microsoft's ms-help Scheme", allowed=false},
                new SchemeData(){name="skcmd", desc="GarmeVan commands", allowed=true},
                new SchemeData(){name="about", desc="", allowed=true},
                new SchemeData(){name="rtsp", desc="real time streaming protocol", allowed=true},
                new SchemeData(){name="ipp", desc="Internet Printing Protocol", allowed=false},
                new SchemeData(){name="mms", desc="", allowed=true},
                new SchemeData(){name="wais", desc="Wide Area Information Servers", allowed=false},
                new SchemeData(){name="prospero", desc="Prospero Directory Service", allowed=false},
                new SchemeData(){name="imap", desc="internet message access protocol", allowed=false},
                new SchemeData(){name="nfs", desc="network file system protocol", allowed=false},
                new SchemeData(){name="cid", desc="content identifier", allowed=false},
                new SchemeData(){name="mid", desc="message identifier", allowed=false},
                new SchemeData(){name="acap", desc="application configuration access protocol", allowed=false},
                new SchemeData(){name="tip", desc="Transaction Internet Protocol", allowed=false},
                new SchemeData(){name="pop", desc="Post Office Protocol v3", allowed=false},
                new SchemeData(){name="data", desc="data", allowed=false},
                new SchemeData(){name="dav", desc="dav", allowed=false},
                new SchemeData(){name="opaquelocktoken", desc="opaquelocktoken", allowed=false},
                new SchemeData(){name="sip", desc="session initiation protocol", allowed=false},
                new SchemeData(){name="tel", desc="telephone", allowed=false},
                new SchemeData(){name="fax", desc="fax", allowed=false},
                new SchemeData(){name="modem", desc="modem", allowed=false},
                new SchemeData(){name="ldap", desc="Lightweight Directory Access Protocol", allowed=false},
                new SchemeData(){name="go", desc="go", allowed=false},
                new SchemeData(){name="h323", desc="Conversational Multimedia H.323 URL", allowed=false},
                new SchemeData(){name="urn", desc="Uniform Resource Names", allowed=false},
                new SchemeData(){name="vemmi", desc="versatile multimedia interface", allowed=false},
                new SchemeData(){name="service", desc="service location", allowed=false},
                new SchemeData(){name="xmlrpc.beep", desc="xmlrpc.beep", allowed=false},
                new SchemeData(){name="xmlrpc.beeps", desc="xmlrpc.beeps", allowed=false},
                new SchemeData(){name="soap.beep", desc="soap.beep", allowed=false},
                new SchemeData(){name="soap.beeps", desc="soap.beeps", allowed=false},
                new SchemeData(){name="z39.50s", desc="Z39.50 Session", allowed=false},
                new SchemeData(){name="z39.50r", desc="Z39.50 Retrieval", allowed=false},
                new SchemeData(){name="callto", desc="Microsoft Netmeeting", allowed=true},
                new SchemeData(){name="skype", desc="Skype call protocol", allowed=true},
                new SchemeData(){name="ior", desc="CORBA interoperable object reference", allowed=false},
                new SchemeData(){name="addbook", desc="To add vCard entries to Communicator's Address Book", allowed=false},
                new SchemeData(){name="afp", desc="", allowed=false},
                new SchemeData(){name="afs", desc="Andrew File System global file names", allowed=false},
                new SchemeData(){name="aim", desc="AOL Instant Messanger", allowed=false},
                new SchemeData(){name="castanet", desc="Castanet Tuner URLs for Netcaster", allowed=false},
                new SchemeData(){name="chttp", desc="Authoring Content for RealPlayer 7", allowed=false},
                new SchemeData(){name="dict", desc="A Dictionary Server Protocol", allowed=false},
                new SchemeData(){name="dns", desc="DNS URL scheme", allowed=false},
                new SchemeData(){name="eid", desc="EID URL scheme", allowed=false},
                new SchemeData(){name="finger", desc="finger URL Specification", allowed=false},
                new SchemeData(){name="freener", desc="[Freenet-dev] Freenet URL`s", allowed=false},
                new SchemeData(){name="gsm-sms", desc="URLs for GSM Short Message Service", allowed=false},
                new SchemeData(){name="h324", desc="Conversational Multimedia H.324 URL", allowed=false},
                new SchemeData(){name="hdl", desc="CNRI handle system", allowed=false},
                new SchemeData(){name="hnews", desc="The hnews URL scheme", allowed=false},
                new SchemeData(){name="irc", desc="synchronous communication in the Web", allowed=false},
                new SchemeData(){name="jar", desc="A New Era for Java Protocol Handlers", allowed=false},
                new SchemeData(){name="javascript", desc="Client-Side JavaScript Reference", allowed=true},
                new SchemeData(){name="jdbc", desc="Java SQL API", allowed=false},
                new SchemeData(){name="lifn", desc="An Architecture for Bulk File Distribution", allowed=false},
                new SchemeData(){name="livescript", desc="Client-Side JavaScript Reference", allowed=false},
                new SchemeData(){name="irq", desc="Conversational Multimedia URLs", allowed=false},
                new SchemeData(){name="mailbox", desc="Mail folder access", allowed=false},
                new SchemeData(){name="md5", desc="Semantic md5", allowed=false},
                new SchemeData(){name="mocha", desc="has perhaps something todo with JaveScript", allowed=false},
                new SchemeData(){name="phone", desc="URLs for Telephony", allowed=true},
                new SchemeData(){name="pop3", desc="A POP3 URL Interface", allowed=false},
                new SchemeData(){name="printer", desc="Definition of printer: URLs for use with Service Location", allowed=false},
                new SchemeData(){name="rvp", desc="Rendezvous Protocol", allowed=false},
                new SchemeData(){name="rwhois", desc="The RWhois Uniform Resource Locator", allowed=false},
                new SchemeData(){name="rx", desc="Remote Execution", allowed=false},
                new SchemeData(){name="sdp", desc="SDP URL Scheme.", allowed=false},
                new SchemeData(){name="smb", desc="URI syntax for smb library", allowed=false},
                new SchemeData(){name="snews", desc="Netscape DevEdge Online FAQ - Client Technical", allowed=false},
                new SchemeData(){name="t120", desc="Conversational Multimedia URLs", allowed=false},
                new SchemeData(){name="tcp", desc="rebol URL stuff", allowed=false},
                new SchemeData(){name="tn3270", desc="xxxx", allowed=false},
                new SchemeData(){name="tv", desc="URL for Television Broadcasts", allowed=false},
                new SchemeData(){name="uuid", desc="the UUID addressing scheme", allowed=false},
                new SchemeData(){name="videotex", desc="Videotex URL Specification", allowed=false},
                new SchemeData(){name="view-source", desc="xxxx", allowed=false},
                new SchemeData(){name="whodp", desc="Widely Hosted Object Data Protocol", allowed=false},
                new SchemeData(){name="whois++", desc="WHOIS++ URL Specification", allowed=false}
            };
        }

        [JsonProperty("@defaultallowed")]
        public bool defaultallowed { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore drops the property when the array is null;
        /// JsonArrayPropertyConverter handles the JSON form of the list.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public SchemeData[] scheme { get; set; }
    }

}
