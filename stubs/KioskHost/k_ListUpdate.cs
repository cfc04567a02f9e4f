// Part of the kiosk host stand-in: SiteCoach's list update (the kiosk's COM class ListUpdate, under
// its class id). It downloads the list from the address to the file on a thread of its own and
// tells its event sinks (_IListUpdateEvents) about the file and the end. The list's format belongs
// to SiteCoach, so it counts no domains or keywords.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using SITECOACHDLLLib;

namespace KioskHost
{
    [ComVisible(true), Guid("3F80453B-71B8-4104-8C28-43714C82FE9B"), ClassInterface(ClassInterfaceType.None)]
    public class k_ListUpdate : IListUpdate, IConnectionPointContainer, IConnectionPoint
    {
        readonly Dictionary<int, _IListUpdateEvents> mk_Sinks = new Dictionary<int, _IListUpdateEvents>();
        int mi_Cookie;
        Thread mk_Thread;

        public void Start(string filename, string remoteUrl)
        {
            mk_Thread = new Thread(() => Run(filename, remoteUrl)) { IsBackground = true };
            mk_Thread.Start();
        }

        void Run(string as_File, string as_Url)
        {
            bool lb_Done = false;
            try
            {
                using (WebClient lk_Client = new WebClient())
                    lk_Client.DownloadFile(as_Url, as_File);
                Raise(ak_Sink => ak_Sink.OnFileDownload(as_File));
                lb_Done = true;
            }
            catch (Exception)
            {
                Raise(ak_Sink => ak_Sink.OnStatus(-1));
            }
            Raise(ak_Sink => ak_Sink.OnFinish(lb_Done));
        }

        void Raise(Action<_IListUpdateEvents> ak_Event)
        {
            _IListUpdateEvents[] lk_Sinks;
            lock (mk_Sinks)
                lk_Sinks = mk_Sinks.Values.ToArray();
            foreach (_IListUpdateEvents lk_Sink in lk_Sinks)
                ak_Event(lk_Sink);
        }

        /// <summary>Waits for the download to end.</summary>
        public void Stop(int waitTimeoutMs)
        {
            if (mk_Thread != null)
                mk_Thread.Join(waitTimeoutMs);
        }

        public bool IsRunning
        {
            get { return mk_Thread != null && mk_Thread.IsAlive; }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IListUpdateEvents).GUID)
                throw new COMException("No such connection point", unchecked((int)0x80040200));
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (mk_Sinks)
            {
                pdwCookie = ++mi_Cookie;
                mk_Sinks[pdwCookie] = (_IListUpdateEvents)pUnkSink;
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (mk_Sinks)
                mk_Sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = typeof(_IListUpdateEvents).GUID; }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }
}
