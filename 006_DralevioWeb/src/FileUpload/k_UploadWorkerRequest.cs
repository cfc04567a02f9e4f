/*
 * Wraps an existing HttpWorkerRequest so that a request body already held in a byte array appears
 * fully preloaded. The body accessors and the Content-Length header come from that buffer, and
 * both ReadEntityBody overloads return 0. Every other member forwards to the wrapped request.
 * HttpRequest can therefore parse form fields and files from the buffer without reading from the
 * connection again. The buffer is kept by reference, so it must not change while the request is
 * processed.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;

namespace Dralevio.Web.FileUpload
{
    internal class k_UploadWorkerRequest : HttpWorkerRequest
    {
        /// <summary>
        /// The request being wrapped; readonly, so callers can reach the original but not replace
        /// it.
        /// </summary>
        public readonly HttpWorkerRequest mk_WorkerRequest;
        /// <summary>
        /// The whole entity body. Its length is reported as the total, preloaded and Content-Length
        /// sizes alike.
        /// </summary>
        private byte[] mk_Buffer;


        /// <summary>
        /// Both arguments must be non-null: the length members dereference the buffer, and every
        /// forwarding member uses the wrapped request.
        /// </summary>
        public k_UploadWorkerRequest(HttpWorkerRequest ak_WorkerRequest, byte[] ak_Buffer)
        {
            mk_Buffer = ak_Buffer;
            mk_WorkerRequest = ak_WorkerRequest;
        }

        /// <summary>
        /// Returns 0 because nothing remains to read; IsEntireEntityBodyIsPreloaded reports the
        /// whole body as already supplied.
        /// </summary>
        public override int ReadEntityBody(byte[] ak_Buffer, int ai_Size)
        {
            return 0;
        }

        /// <summary>
        /// Total, preloaded and Content-Length all equal the buffer length, so the preloaded bytes
        /// cover the entire body. Example: a 4096-byte buffer yields 4096 from each.
        /// </summary>
        public override int GetTotalEntityBodyLength()
        {
            return mk_Buffer.Length;
        }
        
        /// <summary>
        /// Copies the whole buffer into ak_Buffer at ai_Offset. The target needs room for ai_Offset
        /// plus the buffer length, or BlockCopy throws.
        /// </summary>
        public override int GetPreloadedEntityBody(byte[] ak_Buffer, int ai_Offset)
        {
            Buffer.BlockCopy(mk_Buffer, 0, ak_Buffer, ai_Offset, mk_Buffer.Length);
            return mk_Buffer.Length;

        }
        
        /// <summary>
        /// Returns the stored array itself, so a caller's changes show up in later calls.
        /// </summary>
        public override byte[] GetPreloadedEntityBody()
        {
            return mk_Buffer;
        }

        public override int GetPreloadedEntityBodyLength()
        {
            return mk_Buffer.Length;
        }

        /// <summary>
        /// Like the two-argument overload, there is nothing left to read.
        /// </summary>
        public override int ReadEntityBody(byte[] ak_Buffer, int ai_Offset, int ai_Size)
        {
            return 0;
        }

        /// <summary>
        /// Content-Length is answered from the buffer so it agrees with the body actually supplied.
        /// All other known headers come from the wrapped request. Example: a 1500-byte buffer gives
        /// "1500".
        /// </summary>
        public override string GetKnownRequestHeader(int ai_Index)
        {
            if (ai_Index == HttpWorkerRequest.HeaderContentLength)
                return mk_Buffer.Length.ToString();

            return mk_WorkerRequest.GetKnownRequestHeader(ai_Index);
        }

        /// <summary>
        /// Together with the zero-returning reads, this makes the consumer take the body only from
        /// the preloaded accessors.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        /// <summary>
        /// From here on, connection and response members forward unchanged, so output reaches the
        /// client of the wrapped request.
        /// </summary>
        public override void CloseConnection()
        {
            mk_WorkerRequest.CloseConnection();
        }

        public override void EndOfRequest()
        {
            mk_WorkerRequest.EndOfRequest();
        }        

        /// <summary>
        /// Equals and GetHashCode delegate to the wrapped request instead of comparing wrappers.
        /// </summary>
        public override bool Equals(object ak_Object)
        {
            return  mk_WorkerRequest.Equals(ak_Object);
        }

        public override void FlushResponse(bool ab_FinalFlush)
        {
            mk_WorkerRequest.FlushResponse(ab_FinalFlush);
        }

        /// <summary>
        /// Path, query, address and certificate members pass through, so the URL and client
        /// identity are those of the original request.
        /// </summary>
        public override string GetAppPath()
        {
            return mk_WorkerRequest.GetAppPath();
        }

        public override string GetAppPathTranslated()
        {
            return mk_WorkerRequest.GetAppPathTranslated();
        }

        public override string GetAppPoolID()
        {
            return mk_WorkerRequest.GetAppPoolID();
        }

        /// <summary>
        /// Reports the wrapped request's byte count, not the buffer length.
        /// </summary>
        public override long GetBytesRead()
        {
            return mk_WorkerRequest.GetBytesRead();
        }

        public override byte[] GetClientCertificate()
        {
            return mk_WorkerRequest.GetClientCertificate();
        }

        public override byte[] GetClientCertificateBinaryIssuer()
        {
            return mk_WorkerRequest.GetClientCertificateBinaryIssuer();
        }

        public override int GetClientCertificateEncoding()
        {
            return mk_WorkerRequest.GetClientCertificateEncoding();
        }

        public override byte[] GetClientCertificatePublicKey()
        {
            return mk_WorkerRequest.GetClientCertificatePublicKey();
        }

        public override DateTime GetClientCertificateValidFrom()
        {
            return mk_WorkerRequest.GetClientCertificateValidFrom();
        }

        public override DateTime GetClientCertificateValidUntil()
        {
            return mk_WorkerRequest.GetClientCertificateValidUntil();
        }

        public override long GetConnectionID()
        {
            return mk_WorkerRequest.GetConnectionID();
        }

        public override string GetFilePath()
        {
            return mk_WorkerRequest.GetFilePath();
        }

        public override string GetFilePathTranslated()
        {
            return mk_WorkerRequest.GetFilePathTranslated();
        }

        public override int GetHashCode()
        {
            return mk_WorkerRequest.GetHashCode();
        }

        public override string GetHttpVerbName()
        {
            return mk_WorkerRequest.GetHttpVerbName();
        }

        public override string GetHttpVersion()
        {
            return mk_WorkerRequest.GetHttpVersion();
        }

        public override string GetLocalAddress()
        {
            return mk_WorkerRequest.GetLocalAddress();
        }

        public override int GetLocalPort()
        {
            return mk_WorkerRequest.GetLocalPort();
        }

        public override string GetPathInfo()
        {
            return mk_WorkerRequest.GetPathInfo();
        }

        public override string GetProtocol()
        {
            return mk_WorkerRequest.GetProtocol();
        }

        public override string GetQueryString()
        {
            return mk_WorkerRequest.GetQueryString();
        }

        public override byte[] GetQueryStringRawBytes()
        {
            return mk_WorkerRequest.GetQueryStringRawBytes();
        }

        /// <summary>
        /// The raw URL and query string pass through, so query parsing sees the original URL.
        /// </summary>
        public override string GetRawUrl()
        {
            return mk_WorkerRequest.GetRawUrl();
        }

        public override string GetRemoteAddress()
        {
            return mk_WorkerRequest.GetRemoteAddress();
        }

        public override string GetRemoteName()
        {
            return mk_WorkerRequest.GetRemoteName();
        }

        public override int GetRemotePort()
        {
            return mk_WorkerRequest.GetRemotePort();
        }

        public override int GetRequestReason()
        {
            return mk_WorkerRequest.GetRequestReason();
        }

        public override string GetServerName()
        {
            return mk_WorkerRequest.GetServerName();
        }

        public override string GetServerVariable(string as_Name)
        {
            return mk_WorkerRequest.GetServerVariable(as_Name);
        }

        public override string GetUnknownRequestHeader(string as_Name)
        {
            return mk_WorkerRequest.GetUnknownRequestHeader(as_Name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return mk_WorkerRequest.GetUnknownRequestHeaders();
        }

        public override string GetUriPath()
        {
            return mk_WorkerRequest.GetUriPath();            
        }

        public override long GetUrlContextID()
        {
            return mk_WorkerRequest.GetUrlContextID();
        }

        /// <summary>
        /// The user and virtual path tokens are the wrapped request's handles, returned as they
        /// are.
        /// </summary>
        public override System.IntPtr GetUserToken()
        {
            return mk_WorkerRequest.GetUserToken();
        }

        public override System.IntPtr GetVirtualPathToken()
        {
            return mk_WorkerRequest.GetVirtualPathToken();
        }

        public override bool HeadersSent()
        {
            return mk_WorkerRequest.HeadersSent();
        }

        public override bool IsClientConnected()
        {
            return mk_WorkerRequest.IsClientConnected();
        }

        public override bool IsSecure()
        {
            return mk_WorkerRequest.IsSecure();
        }

        public override string MachineConfigPath
        {
            get { return mk_WorkerRequest.MachineConfigPath; }
        }

        public override string MachineInstallDirectory
        {
            get { return mk_WorkerRequest.MachineInstallDirectory; }
        }

        public override string MapPath(string as_VirtualPath)
        {
            return mk_WorkerRequest.MapPath(as_VirtualPath);
        }

        /// <summary>
        /// Response length and header calls pass through unchanged; only the request body side is
        /// replaced.
        /// </summary>
        public override void SendCalculatedContentLength(int ai_ContentLength)
        {
            mk_WorkerRequest.SendCalculatedContentLength(ai_ContentLength);
        }

        public override void SendCalculatedContentLength(long ai_ContentLength)
        {
            mk_WorkerRequest.SendCalculatedContentLength(ai_ContentLength);
        }


        public override void SendKnownResponseHeader(int ai_Index, string as_Value)
        {
            mk_WorkerRequest.SendKnownResponseHeader(ai_Index, as_Value);
        }

        public override void SendResponseFromFile(IntPtr ai_Handle_, long al_Offset, long al_Length)
        {
            mk_WorkerRequest.SendResponseFromFile(ai_Handle_, al_Offset, al_Length);
        }

        public override void SendResponseFromFile(string as_Filename, long al_Offset, long al_Length)
        {
            mk_WorkerRequest.SendResponseFromFile(as_Filename, al_Offset, al_Length);
        }

        public override void SendResponseFromMemory(byte[] ak_Data, int ai_Length)
        {
            mk_WorkerRequest.SendResponseFromMemory(ak_Data, ai_Length);
        }

        public override void SendResponseFromMemory(IntPtr ai_Data_, int ai_Length)
        {
            mk_WorkerRequest.SendResponseFromMemory(ai_Data_, ai_Length);
        }

        public override void SendStatus(int ai_StatusCode, string as_StatusDescription)
        {
            mk_WorkerRequest.SendStatus(ai_StatusCode,as_StatusDescription);
        }

        public override void SendUnknownResponseHeader(string as_Name, string as_Value)
        {
            mk_WorkerRequest.SendUnknownResponseHeader(as_Name, as_Value);
        }

        /// <summary>
        /// The callback is registered on the wrapped request, which decides when it fires.
        /// </summary>
        public override void SetEndOfSendNotification(HttpWorkerRequest.EndOfSendNotification ak_Callback, object ak_ExtraData)
        {
            mk_WorkerRequest.SetEndOfSendNotification(ak_Callback, ak_ExtraData);
        }

        public override string ToString()
        {
            return mk_WorkerRequest.ToString();
        }

        /// <summary>
        /// The trace identifier and config paths also come from the wrapped request.
        /// </summary>
        public override Guid RequestTraceIdentifier
        {
            get { return mk_WorkerRequest.RequestTraceIdentifier; }
        }

        public override string RootWebConfigPath
        {
            get { return mk_WorkerRequest.RootWebConfigPath; }
        }
    }
}
