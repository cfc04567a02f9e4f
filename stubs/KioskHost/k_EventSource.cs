// Part of the kiosk host stand-in: a connection point of one of the kiosk's COM objects (the log
// file, the screen saver, the kiosk object's session activity): plug-ins advise their event sinks
// here, and the host fires the event to every sink.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace KioskHost
{
    public class k_EventSource : IConnectionPointContainer, IConnectionPoint
    {
        readonly Type mk_Interface;
        readonly Dictionary<int, object> mk_Sinks = new Dictionary<int, object>();
        int mi_Cookie;

        /// <summary>A source of the events of the interface (the sinks implement it).</summary>
        public k_EventSource(Type ak_Interface)
        {
            mk_Interface = ak_Interface;
        }

        /// <summary>Calls the event on every advised sink.</summary>
        public void Fire<T>(Action<T> ak_Event)
        {
            List<object> lk_Sinks;
            lock (mk_Sinks)
                lk_Sinks = new List<object>(mk_Sinks.Values);
            foreach (T lk_Sink in lk_Sinks)
                ak_Event(lk_Sink);
        }

        public int SinkCount { get { lock (mk_Sinks) return mk_Sinks.Count; } }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != mk_Interface.GUID)
                throw new COMException("No such connection point.", unchecked((int)0x80040200)); // CONNECT_E_NOCONNECTION
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (mk_Sinks)
                mk_Sinks.Add(pdwCookie = ++mi_Cookie, pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            lock (mk_Sinks)
                mk_Sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = mk_Interface.GUID; }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
    }
}
