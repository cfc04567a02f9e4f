// Stand-in for the CassiniDev web server library, which no registry serves: the members that
// 003_ConfigServer calls (StartServer, Server.InitHost, StopServer), written over HttpListener
// and System.Web.Hosting so that any ASP.NET application folder is served under Mono.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace CassiniDev
{
    /// <summary>
    /// Starts and stops one Server.
    /// </summary>
    public class CassiniDevServer : IDisposable
    {
        public Server Server { get; private set; }

        /// <summary>
        /// Serves the application folder at http://hostName:port/virtualPath; "*" or an empty
        /// host name listens on every address, "localhost" and "127.0.0.1" answer to both names.
        /// </summary>
        public void StartServer(string applicationPath, int port, string virtualPath, string hostName)
        {
            StopServer();
            Server lk_Server = new Server(port, virtualPath, applicationPath, hostName);
            lk_Server.Start();
            Server = lk_Server;
        }

        public void StopServer()
        {
            if (Server == null)
                return;
            Server.ShutDown();
            Server = null;
        }

        public void Dispose()
        {
            StopServer();
        }
    }

    /// <summary>
    /// Takes requests from an HttpListener and hands each to the ASP.NET host of the
    /// application, which runs in an application domain of its own (its folder's bin/ must hold
    /// this assembly: Start copies it there when it is missing or older).
    /// </summary>
    public class Server : MarshalByRefObject
    {
        private readonly int mi_Port;
        private readonly string ms_VirtualPath;
        private readonly string ms_PhysicalPath;
        private readonly HttpListener mk_Listener = new HttpListener();
        private Host mk_Host;
        private Thread mk_Thread;

        public Server(int port, string virtualPath, string physicalPath, string hostName)
        {
            mi_Port = port;
            ms_VirtualPath = "/" + (virtualPath ?? string.Empty).Trim('/');
            ms_PhysicalPath = Path.GetFullPath(physicalPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string ls_Path = ms_VirtualPath.TrimEnd('/') + "/";
            List<string> lk_Hosts = new List<string>();
            if (string.IsNullOrEmpty(hostName) || hostName == "*")
                lk_Hosts.Add("*");
            else if (hostName == "localhost" || hostName == "127.0.0.1")
                lk_Hosts.AddRange(new[] { "127.0.0.1", "localhost" });
            else
                lk_Hosts.Add(hostName);
            foreach (string ls_Host in lk_Hosts)
                mk_Listener.Prefixes.Add("http://" + ls_Host + ":" + port.ToString(CultureInfo.InvariantCulture) + ls_Path);
        }

        public int Port { get { return mi_Port; } }
        public string VirtualPath { get { return ms_VirtualPath; } }
        public string PhysicalPath { get { return ms_PhysicalPath; } }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start()
        {
            // Restarting the application after a file change crashes Mono 6.8.
            if (Environment.GetEnvironmentVariable("MONO_MANAGED_WATCHER") == null)
                Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            string ls_Own = typeof(Host).Assembly.Location;
            string ls_Bin = Path.Combine(ms_PhysicalPath, "bin");
            string ls_Copy = Path.Combine(ls_Bin, Path.GetFileName(ls_Own));
            if (!File.Exists(ls_Copy) || File.GetLastWriteTimeUtc(ls_Copy) < File.GetLastWriteTimeUtc(ls_Own))
            {
                Directory.CreateDirectory(ls_Bin);
                File.Copy(ls_Own, ls_Copy, true);
            }
            mk_Listener.Start();
            mk_Thread = new Thread(Listen) { IsBackground = true, Name = "CassiniDev " + mi_Port };
            mk_Thread.Start();
        }

        /// <summary>
        /// Creates the ASP.NET host now instead of at the first request.
        /// </summary>
        public void InitHost()
        {
            GetHost();
        }

        public void ShutDown()
        {
            try { mk_Listener.Close(); }
            catch (ObjectDisposedException) { }
            Host lk_Host = mk_Host;
            mk_Host = null;
            if (lk_Host != null)
            {
                try { lk_Host.Shutdown(); }
                catch (AppDomainUnloadedException) { }
                // The application ends (Application_End) in its own time: wait until its domain is gone.
                for (int i = 0; i < 100; i++)
                {
                    try { lk_Host.Ping(); }
                    catch (AppDomainUnloadedException) { break; }
                    Thread.Sleep(100);
                }
            }
        }

        private Host GetHost()
        {
            lock (this)
            {
                if (mk_Host == null)
                    mk_Host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), ms_VirtualPath, ms_PhysicalPath);
                return mk_Host;
            }
        }

        private void Listen()
        {
            while (mk_Listener.IsListening)
            {
                HttpListenerContext lk_Context;
                try { lk_Context = mk_Listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(Process, lk_Context);
            }
        }

        private void Process(object ak_State)
        {
            Connection lk_Connection = new Connection((HttpListenerContext)ak_State);
            try
            {
                try
                {
                    GetHost().ProcessRequest(lk_Connection);
                }
                catch (AppDomainUnloadedException)
                {
                    // The application was shut down: a new host takes the request.
                    lock (this)
                        mk_Host = null;
                    GetHost().ProcessRequest(lk_Connection);
                }
            }
            catch (Exception lk_Exception)
            {
                Console.Error.WriteLine(lk_Exception);
                lk_Connection.Respond(500, "Internal Server Error", new string[0], new byte[0]);
            }
        }
    }

    /// <summary>
    /// One request of the listener, as the ASP.NET domain reads it and answers it.
    /// </summary>
    public class Connection : MarshalByRefObject
    {
        private readonly HttpListenerContext mk_Context;
        private int mi_Responded;

        internal Connection(HttpListenerContext ak_Context)
        {
            mk_Context = ak_Context;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string HttpMethod { get { return mk_Context.Request.HttpMethod; } }
        public string RawUrl { get { return mk_Context.Request.RawUrl; } }
        public string LocalAddress { get { return mk_Context.Request.LocalEndPoint.Address.ToString(); } }
        public int LocalPort { get { return mk_Context.Request.LocalEndPoint.Port; } }
        public string RemoteAddress { get { return mk_Context.Request.RemoteEndPoint.Address.ToString(); } }
        public int RemotePort { get { return mk_Context.Request.RemoteEndPoint.Port; } }

        /// <summary>
        /// The request headers as name and value pairs.
        /// </summary>
        public string[][] Headers
        {
            get
            {
                var lk_Headers = mk_Context.Request.Headers;
                string[][] lk_Result = new string[lk_Headers.Count][];
                for (int i = 0; i < lk_Headers.Count; i++)
                    lk_Result[i] = new[] { lk_Headers.GetKey(i), lk_Headers.Get(i) };
                return lk_Result;
            }
        }

        public byte[] ReadBody()
        {
            using (MemoryStream lk_Body = new MemoryStream())
            {
                if (mk_Context.Request.HasEntityBody)
                    mk_Context.Request.InputStream.CopyTo(lk_Body);
                return lk_Body.ToArray();
            }
        }

        /// <summary>
        /// Sends the whole answer and closes the connection; only the first call counts.
        /// </summary>
        public void Respond(int ai_Status, string as_Description, string[] ak_Headers, byte[] ak_Body)
        {
            if (Interlocked.Exchange(ref mi_Responded, 1) != 0)
                return;
            HttpListenerResponse lk_Response = mk_Context.Response;
            try
            {
                lk_Response.StatusCode = ai_Status;
                if (!string.IsNullOrEmpty(as_Description))
                    lk_Response.StatusDescription = as_Description;
                for (int i = 0; i + 1 < ak_Headers.Length; i += 2)
                {
                    if (string.Equals(ak_Headers[i], "Content-Length", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (string.Equals(ak_Headers[i], "Content-Type", StringComparison.OrdinalIgnoreCase))
                        lk_Response.ContentType = ak_Headers[i + 1];
                    else
                        lk_Response.Headers.Add(ak_Headers[i], ak_Headers[i + 1]);
                }
                if (HttpMethod != "HEAD")
                {
                    lk_Response.ContentLength64 = ak_Body.Length;
                    lk_Response.OutputStream.Write(ak_Body, 0, ak_Body.Length);
                }
                lk_Response.Close();
            }
            catch (Exception lk_Exception)
            {
                Console.Error.WriteLine(lk_Exception.Message);
                lk_Response.Abort();
            }
        }
    }

    /// <summary>
    /// Lives in the application's domain and runs its requests through HttpRuntime.
    /// </summary>
    public class Host : MarshalByRefObject, IRegisteredObject
    {
        public Host()
        {
            HostingEnvironment.RegisterObject(this);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void ProcessRequest(Connection ak_Connection)
        {
            HttpRuntime.ProcessRequest(new Request(ak_Connection));
        }

        public void Shutdown()
        {
            HostingEnvironment.InitiateShutdown();
        }

        public void Ping()
        {
        }

        void IRegisteredObject.Stop(bool ab_Immediate)
        {
            HostingEnvironment.UnregisterObject(this);
        }
    }

    /// <summary>
    /// The worker request of one connection: the whole path is the file path (no path info),
    /// the body is preloaded, and the answer is gathered and sent at the end of the request, or
    /// when the runtime closes the connection (its error paths end there).
    /// </summary>
    internal class Request : SimpleWorkerRequest
    {
        private readonly Connection mk_Connection;
        private readonly string ms_Path;
        private readonly string ms_Query;
        private readonly string ms_Method;
        private readonly string[][] mk_Headers;
        private readonly byte[] mk_Body;
        private readonly List<string> mk_ResponseHeaders = new List<string>();
        private readonly MemoryStream mk_ResponseBody = new MemoryStream();
        private int mi_Status = 200;
        private string ms_StatusDescription;

        public Request(Connection ak_Connection)
            : base(HttpRuntime.AppDomainAppVirtualPath, HttpRuntime.AppDomainAppPath, string.Empty, string.Empty, null)
        {
            mk_Connection = ak_Connection;
            string ls_Url = ak_Connection.RawUrl;
            int li_Query = ls_Url.IndexOf('?');
            ms_Path = Uri.UnescapeDataString(li_Query < 0 ? ls_Url : ls_Url.Substring(0, li_Query));
            ms_Query = li_Query < 0 ? string.Empty : ls_Url.Substring(li_Query + 1);
            ms_Method = ak_Connection.HttpMethod;
            mk_Headers = ak_Connection.Headers;
            mk_Body = ak_Connection.ReadBody();
        }

        public override string GetUriPath() { return ms_Path; }
        public override string GetFilePath() { return ms_Path; }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetQueryString() { return ms_Query; }
        public override string GetRawUrl() { return mk_Connection.RawUrl; }
        public override string GetHttpVerbName() { return ms_Method; }
        /// <summary>
        /// Always HTTP/1.0 in this stub, whatever the client sent; Cassini takes the version from
        /// the request line.
        /// </summary>
        public override string GetHttpVersion() { return "HTTP/1.0"; }
        public override string GetLocalAddress() { return mk_Connection.LocalAddress; }
        public override int GetLocalPort() { return mk_Connection.LocalPort; }
        public override string GetRemoteAddress() { return mk_Connection.RemoteAddress; }
        public override int GetRemotePort() { return mk_Connection.RemotePort; }
        public override string GetServerName() { return GetLocalAddress(); }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }

        public override string GetFilePathTranslated()
        {
            return MapPath(ms_Path);
        }

        public override string MapPath(string as_VirtualPath)
        {
            string ls_App = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
            string ls_Relative = as_VirtualPath.StartsWith(ls_App, StringComparison.OrdinalIgnoreCase) ? as_VirtualPath.Substring(ls_App.Length) : as_VirtualPath;
            return Path.Combine(HttpRuntime.AppDomainAppPath, ls_Relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        private string GetHeader(string as_Name)
        {
            foreach (string[] lk_Header in mk_Headers)
                if (string.Equals(lk_Header[0], as_Name, StringComparison.OrdinalIgnoreCase))
                    return lk_Header[1];
            return null;
        }

        public override string GetKnownRequestHeader(int ai_Index)
        {
            return GetHeader(GetKnownRequestHeaderName(ai_Index));
        }

        public override string GetUnknownRequestHeader(string as_Name)
        {
            return GetHeader(as_Name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> lk_Unknown = new List<string[]>();
            foreach (string[] lk_Header in mk_Headers)
                if (GetKnownRequestHeaderIndex(lk_Header[0]) < 0)
                    lk_Unknown.Add(lk_Header);
            return lk_Unknown.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return mk_Body; }
        public override int GetPreloadedEntityBodyLength() { return mk_Body.Length; }
        public override int GetTotalEntityBodyLength() { return mk_Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] ak_Buffer, int ai_Size) { return 0; }

        public override void SendStatus(int ai_StatusCode, string as_StatusDescription)
        {
            mi_Status = ai_StatusCode;
            ms_StatusDescription = as_StatusDescription;
        }

        public override void SendKnownResponseHeader(int ai_Index, string as_Value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(ai_Index), as_Value);
        }

        public override void SendUnknownResponseHeader(string as_Name, string as_Value)
        {
            mk_ResponseHeaders.Add(as_Name);
            mk_ResponseHeaders.Add(as_Value);
        }

        public override void SendResponseFromMemory(byte[] ak_Data, int ai_Length)
        {
            mk_ResponseBody.Write(ak_Data, 0, ai_Length);
        }

        public override void SendResponseFromFile(string as_FileName, long al_Offset, long al_Length)
        {
            using (FileStream lk_File = File.OpenRead(as_FileName))
            {
                if (al_Length < 0)
                    al_Length = lk_File.Length - al_Offset;
                lk_File.Position = al_Offset;
                byte[] lk_Buffer = new byte[al_Length];
                int li_Read = 0, li_Count;
                while (li_Read < lk_Buffer.Length && (li_Count = lk_File.Read(lk_Buffer, li_Read, lk_Buffer.Length - li_Read)) > 0)
                    li_Read += li_Count;
                mk_ResponseBody.Write(lk_Buffer, 0, li_Read);
            }
        }

        /// <summary>
        /// Throws in this stub; Cassini reads the file through the handle it is given.
        /// </summary>
        public override void SendResponseFromFile(IntPtr ak_Handle, long al_Offset, long al_Length)
        {
            throw new NotSupportedException("Send files by name");
        }

        /// <summary>
        /// Sends nothing in this stub. Cassini writes the headers and body gathered so far on each
        /// flush, so output that a page flushes early reaches the client before the request ends
        /// there.
        /// </summary>
        public override void FlushResponse(bool ab_FinalFlush)
        {
        }

        public override void EndOfRequest()
        {
            CloseConnection();
        }

        public override void CloseConnection()
        {
            mk_Connection.Respond(mi_Status, ms_StatusDescription, mk_ResponseHeaders.ToArray(), mk_ResponseBody.ToArray());
        }
    }
}
