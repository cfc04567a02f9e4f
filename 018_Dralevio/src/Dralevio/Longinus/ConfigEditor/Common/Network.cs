/*
 * Checks whether a TCP host and port accept a connection within a time limit, running on a
 * thread-pool thread. It reports the outcome through two CommandList objects, which callers reach
 * either as events or through the set-only OnConnection properties. It also exposes the sorted
 * dial-up connection names and the system proxy settings, each loaded on first read and then
 * cached.
 */
namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Threading;
    using System.ServiceProcess;
    using System.Web;
    using Microsoft.Win32;
    using Dralevio.Common;
    using Dralevio.Common.Linq;
    using Dralevio.Common.Net;
    using Dralevio.Client.Configuration;
    using Dralevio.Client.Configuration.GarmeVan;

    public class Network
    {
        private readonly CommandList _onConnectionSucceeded = new CommandList();
        private readonly CommandList _onConnectionFailed = new CommandList();

        private IEnumerable<string> _allDialupConnectionNames;
        private InternetProxySettings _internetProxy;
        
        public void StartCheckConnection(
                [In] string hostName,
                [In] int port,
                [In, DefaultParameterValue(5000)] int timeOutInMs)
        {
            // BeginInvoke runs the check on a thread-pool thread and returns at once; results
            // arrive only through the success or failure commands, on that thread.
            Action<string, int, int> cb = CheckConnectionSync;
            cb.BeginInvoke(hostName, port, timeOutInMs, null, null);
        }

        private void CheckConnectionSync(string hostName, int port, int timeOutInMs)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    IAsyncResult result = client.BeginConnect(hostName, port, null, null);

                    using (WaitHandle handle = result.AsyncWaitHandle)
                    {
                        // On timeout, the client is closed and a SocketException is thrown so the
                        // shared catch runs the failure commands.
                        if (!handle.WaitOne(timeOutInMs, false))
                        {
                            client.Close();
                            throw new SocketException();
                        }
                    }

                    client.EndConnect(result);
                    // Success commands run inside the try, so an exception from one of them also
                    // triggers the failure commands.
                    _onConnectionSucceeded.Execute();
                }
                catch
                {
                    _onConnectionFailed.Execute();
                }
            }

            // Runs after either outcome, once the TcpClient is disposed.
            _onConnectionSucceeded.RemoveDetachedObjects();
            _onConnectionFailed.RemoveDetachedObjects();
        }

        public event Action ConnectionSucceeded
        {
            add { _onConnectionSucceeded.Event += value; }
            remove { _onConnectionSucceeded.Event -= value; }
        }

        public object OnConnectionSucceeded
        {
            set { _onConnectionSucceeded.OnEvent = value; }
        }

        public event Action ConnectionFailed
        {
            add { _onConnectionFailed.Event += value; }
            remove { _onConnectionFailed.Event -= value; }
        }
        
        public object OnConnectionFailed
        {
            set { _onConnectionFailed.OnEvent = value; }
        }

        public IEnumerable AllDialupConnectionNames
        {
            get
            {
                // The names are sorted once on first read; later reads reuse the cache, and each
                // read returns a new ArrayList from ToArrayList.
                if (_allDialupConnectionNames == null)
                {
                    string[] allConnections = Dralevio.Common.Net.k_DialupHelper.GetAllConnections().AsArray();
                    Array.Sort(allConnections);
                    _allDialupConnectionNames = allConnections;
                }

                return _allDialupConnectionNames.ToArrayList();
            }
        }

        public InternetProxySettings InternetProxy
        {
            // Loaded from the system on first read and reused afterwards, so later changes to the
            // system settings are not seen.
            get { return _internetProxy ?? (_internetProxy = InternetProxySettings.LoadForSystem()); }
        }
    }
}
