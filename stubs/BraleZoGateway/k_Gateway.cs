// Stand-in for the BraleZo card-payment gateway (a billing service that can't be had here): a
// local HTTP server on 127.0.0.1 answering the SOAP calls the plug-in makes (RequestNoCardRead of
// API 5 and the older API, Request3DsNoCardRead, CompletePay3DS), the bank's 3-D Secure page (/acs)
// and the poll page for the bank's answer (/3daction). Like every billing stand-in it refuses
// payments; only a test's own call (Approve) makes them succeed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace BraleZoGateway
{
    public class k_Gateway : IDisposable
    {
        readonly HttpListener mk_Listener = new HttpListener();
        readonly Dictionary<string, string> mk_PaRes = new Dictionary<string, string>();
        readonly Dictionary<string, string> mk_Amounts = new Dictionary<string, string>();
        int mi_Next;

        public k_Gateway(int ai_Port)
        {
            BaseUrl = "http://127.0.0.1:" + ai_Port + "/";
            mk_Listener.Prefixes.Add(BaseUrl);
            mk_Listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "BraleZoGateway" }.Start();
        }

        public string BaseUrl { get; private set; }
        /// <summary>The SOAP address of both APIs.</summary>
        public string PayUrl { get { return BaseUrl + "pay.asmx"; } }
        /// <summary>Where the plug-in polls for the bank's answer.</summary>
        public string PollUrl { get { return BaseUrl + "3daction"; } }
        /// <summary>When set (by a test), payments succeed; otherwise they are refused.</summary>
        public bool Approved { get; private set; }
        /// <summary>The SOAP operations called (namespace and name), in order.</summary>
        public readonly List<string> Calls = new List<string>();

        public void Approve() { Approved = true; }

        /// <summary>How long each SOAP answer takes, in milliseconds.</summary>
        public int Delay { get; set; }

        public void Dispose() { mk_Listener.Close(); }

        void Serve()
        {
            while (mk_Listener.IsListening)
            {
                HttpListenerContext lk_Context;
                try { lk_Context = mk_Listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(lk_Context); }
                catch (Exception e) { Reply(lk_Context, 500, "text/plain", e.Message); }
            }
        }

        void Answer(HttpListenerContext ak_Context)
        {
            string ls_Body = new StreamReader(ak_Context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string ls_Path = ak_Context.Request.Url.AbsolutePath;
            if (ls_Path == "/acs")
            {
                // The bank's page: the customer authenticates; the answer goes to the TermUrl (here).
                var lk_Form = HttpUtility.ParseQueryString(ls_Body);
                lock (mk_PaRes)
                    mk_PaRes[lk_Form["MD"]] = "pares-" + lk_Form["PaReq"];
                Reply(ak_Context, 200, "text/html", "<html><body>Authenticated</body></html>");
            }
            else if (ls_Path == "/3daction")
            {
                XmlDocument lk_Request = new XmlDocument();
                lk_Request.LoadXml(ls_Body.Trim());
                string ls_Xid = lk_Request.SelectSingleNode("//XID").InnerText;
                string ls_PaRes;
                lock (mk_PaRes)
                    mk_PaRes.TryGetValue(ls_Xid, out ls_PaRes);
                Reply(ak_Context, 200, "text/xml", "<Response><Transaction3D><XID>" + ls_Xid + "</XID><PaRes>" + ls_PaRes + "</PaRes></Transaction3D></Response>");
            }
            else
                Reply(ak_Context, 200, "text/xml; charset=utf-8", Soap(ls_Body));
        }

        string Soap(string as_Request)
        {
            XmlDocument lk_Request = new XmlDocument();
            lk_Request.LoadXml(as_Request);
            XmlElement lk_Call = (XmlElement)lk_Request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
            Func<string, string> lk_Arg = as_Name => { XmlNode lk_Node = lk_Call[as_Name, lk_Call.NamespaceURI]; return lk_Node == null ? "" : lk_Node.InnerText; };
            string ls_Op = lk_Call.LocalName;
            lock (Calls)
                Calls.Add(lk_Call.NamespaceURI + ls_Op);
            Thread.Sleep(Delay);
            int li_Tx = Interlocked.Increment(ref mi_Next);
            var lk_Result = new List<KeyValuePair<string, string>>();
            Action<string, string> lk_Set = (as_Name, as_Value) => lk_Result.Add(new KeyValuePair<string, string>(as_Name, as_Value));
            lk_Set("TxID", "TX" + li_Tx);
            lk_Set("MerchantRef", lk_Arg("MerchantRef"));
            switch (ls_Op)
            {
                case "Request3DsNoCardRead":
                    lk_Set("ReturnCode", "0");
                    lk_Set("TxState", "3P");
                    lk_Set("ACSUrl", BaseUrl + "acs");
                    lk_Set("PAReq", "pareq" + li_Tx);
                    lk_Set("MD", "md" + li_Tx);
                    lock (mk_Amounts)
                        mk_Amounts["md" + li_Tx] = lk_Arg("Amount");
                    break;
                case "RequestNoCardRead":
                case "CompletePay3DS":
                    if (ls_Op == "CompletePay3DS" && !lk_Arg("PaRes").StartsWith("pares-"))
                        Refuse(lk_Set, "3-D Secure authentication failed");
                    else if (Approved)
                    {
                        lk_Set("AuthorisationCode", "A" + li_Tx);
                        string ls_Amount;
                        lock (mk_Amounts)
                            if (!mk_Amounts.TryGetValue(lk_Arg("MD"), out ls_Amount))
                                ls_Amount = lk_Arg("Amount");
                        lk_Set("CaptureAmount", ls_Amount);
                        lk_Set("Currency", lk_Arg("Currency"));
                        lk_Set("ReturnCode", "0");
                        lk_Set("ReturnText", "Approved");
                        lk_Set("TxState", "C");
                    }
                    else
                        Refuse(lk_Set, "Declined");
                    break;
                default:
                    throw new NotSupportedException(ls_Op);
            }
            StringBuilder lk_Xml = new StringBuilder();
            foreach (var lk_Field in lk_Result)
                lk_Xml.AppendFormat("<{0}>{1}</{0}>", lk_Field.Key, SecurityElementEscape(lk_Field.Value));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + string.Format("<{0}Response xmlns=\"{1}\"><{0}Result>{2}</{0}Result></{0}Response>", ls_Op, lk_Call.NamespaceURI, lk_Xml)
                + "</soap:Body></soap:Envelope>";
        }

        static void Refuse(Action<string, string> ak_Set, string as_Text)
        {
            ak_Set("CaptureAmount", "0");
            ak_Set("ReturnCode", "5");
            ak_Set("ReturnText", as_Text);
            ak_Set("TxState", "D");
            ak_Set("TxStateText", as_Text);
        }

        static string SecurityElementEscape(string as_Text)
        {
            return System.Security.SecurityElement.Escape(as_Text ?? "");
        }

        static void Reply(HttpListenerContext ak_Context, int ai_Status, string as_Type, string as_Body)
        {
            byte[] lk_Bytes = Encoding.UTF8.GetBytes(as_Body);
            ak_Context.Response.StatusCode = ai_Status;
            ak_Context.Response.ContentType = as_Type;
            ak_Context.Response.ContentLength64 = lk_Bytes.Length;
            ak_Context.Response.OutputStream.Write(lk_Bytes, 0, lk_Bytes.Length);
            ak_Context.Response.Close();
        }
    }
}
