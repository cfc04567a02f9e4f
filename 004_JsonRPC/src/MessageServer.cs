/*
 * A TCP message server that listens on every IPv4 address, accepts clients asynchronously and
 * raises events for connect, disconnect and received text. Each accept goes through ProcessAccept,
 * which lets OnClientConnecting veto the socket, gives it a process-wide id, stores it in
 * connectedClients, starts its receive loop, posts the next accept and then raises
 * OnClientConnected. ProcessReceive arms the next receive before decoding the current bytes as
 * UTF-8 and raising OnMessageReceived, so each completed receive becomes one message string with
 * no framing applied. A zero-byte receive or a failed send goes through FireClientDisconnected,
 * which disposes the socket and removes it from connectedClients. That dictionary is the shared
 * state and is locked on itself wherever it is read or changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace JsonRPC
{
    public class MessageServer : IDisposable
    {
        /// <summary>
        /// Static, so ids are unique across every server in the process; read and incremented only
        /// under globalSyncRoot, so the first client gets 0.
        /// </summary>
        private static int lastClientId = 0;


        /// <summary>
        /// The counter is static, so a per-instance lock could not guard it; this static object
        /// does.
        /// </summary>
        private static object globalSyncRoot = new object();
        private Mutex mutex = new Mutex();

        /// <summary>
        /// Raised with the raw socket before the client gets an id; leaving accepted true keeps the
        /// client.
        /// </summary>
        public delegate void ClientConnectingHandler( object sender, Socket clientSocket, ref bool accepted );
        public event ClientConnectingHandler OnClientConnecting;

        public delegate void ClientConnectedHandler( object sender, int clientId );
        public event ClientConnectedHandler OnClientConnected;

        /// <summary>
        /// disconnectedByError is true when a send failed and false when the peer closed the
        /// connection (zero-byte receive).
        /// </summary>
        public delegate void ClientDisconnectedHandler( object sender, int clientId, bool disconnectedByError );
        public event ClientDisconnectedHandler OnClientDisconnected;

        /// <summary>
        /// message is the UTF-8 text of exactly one completed receive.
        /// </summary>
        public delegate void MessageReceivedHandler( object sender, int clientId, string message );
        public event MessageReceivedHandler OnMessageReceived;


        /// <summary>
        /// Read each time a receive is armed, so a change affects later receives only; it caps one
        /// message string at this many bytes (10240 by default).
        /// </summary>
        public int ReceiveBufferLength = 1024 * 10; // 10KB



        /// <summary>
        /// Maps client id to its socket; entries are added on accept and removed on disconnect.
        /// </summary>
        private Dictionary<int, Socket> connectedClients = new Dictionary<int, Socket>();
        private Socket socket;

        public int Port { get; private set; }


        /// <summary>
        /// Binds port on all IPv4 addresses with a backlog of 10; bind errors escape the
        /// constructor, and accepting starts before it returns.
        /// </summary>
        public MessageServer( int port )
        {
            this.Port = port;

            var endPoint = new IPEndPoint( IPAddress.Any, port );

            this.socket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
            this.socket.Bind( endPoint );
            this.socket.Listen( 10 );

            StartAccept();
        }

        /// <summary>
        /// Tries each port from start to end in order and keeps the first that binds; with 5000 to
        /// 5002 and 5000 taken, Port becomes 5001.
        /// </summary>
        public MessageServer( int portRangeStart, int portRangeEnd )
        {
            for (int port = portRangeStart; port <= portRangeEnd; port++)
            {
                try
                {
                    var endPoint = new IPEndPoint( IPAddress.Any, port );

                    this.socket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
                    this.socket.Bind( endPoint );
                    this.Port = port;
                }
                catch
                {
                    // The socket that failed to bind is disposed before the next port gets a fresh
                    // socket.
                    this.socket.Dispose();
                    this.socket = null;

                    // Failures on earlier ports are swallowed; only the last port's exception is
                    // rethrown, when every port failed.
                    if (port == portRangeEnd) { throw; }

                    continue;
                }

                // Reached only after a successful Bind, which ends the search.
                break;
            }

            this.socket.Listen( 10 );

            StartAccept();
        }

        /// <summary>
        /// A new SocketAsyncEventArgs each time keeps AcceptSocket empty; when AcceptAsync returns
        /// false it finished synchronously and Completed will not fire, so ProcessAccept must run
        /// here.
        /// </summary>
        protected void StartAccept()
        {
            var e = new SocketAsyncEventArgs();
            e.Completed += OnAcceptCompleted;

            var willRaiseCompletedEvent = this.socket.AcceptAsync( e );
            if (!willRaiseCompletedEvent)
            {
                ProcessAccept( e );
            }
        }

        /// <summary>
        /// UserToken holds the client id set in Send; only failures are acted on.
        /// </summary>
        private void OnSend(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                var clientId = (int) args.UserToken;

                FireClientDisconnected( clientId, true );
            }
        }

        private void FireClientConnected( int clientId )
        {
            if (this.OnClientConnected != null)
            {
                this.OnClientConnected( this, clientId );
            }
        }

        /// <summary>
        /// Disposes and removes the socket under the lock; if the id is already gone, nothing is
        /// disposed but the event is still raised, outside the lock.
        /// </summary>
        private void FireClientDisconnected( int clientId, bool disconnectedByError )
        {
            Socket socket;
            lock (this.connectedClients)
            {
                if (this.connectedClients.TryGetValue( clientId, out socket ))
                {
                    try { socket.Dispose(); } catch { }
                    this.connectedClients.Remove( clientId );
                }
            }

            if (this.OnClientDisconnected != null)
            {
                this.OnClientDisconnected( this, clientId, disconnectedByError );
            }
        }

        /// <summary>
        /// Keys are copied under the lock so that a send failure, which removes entries, cannot
        /// change the collection while it is enumerated.
        /// </summary>
        public void Send( string message )
        {
            int[] clientIds = null;
            lock (this.connectedClients) { clientIds = this.connectedClients.Keys.ToArray(); }

            foreach (var clientId in clientIds)
            {
                Send( clientId, message );
            }
        }

        /// <summary>
        /// An unknown or already removed id returns silently; the send is fire-and-forget and its
        /// completion is only checked for errors.
        /// </summary>
        public void Send( int clientId, string message )
        {
            Socket clientSocket = null;
            lock (connectedClients)
            {
                if (!this.connectedClients.TryGetValue( clientId, out clientSocket )) { return; }
            }

            // No delimiter or length prefix is added; the peer receives exactly the UTF-8 bytes of
            // message.
            var bytes = Encoding.UTF8.GetBytes( message );

            var sendArgs = new SocketAsyncEventArgs();
            sendArgs.SetBuffer( bytes, 0, bytes.Length );
            sendArgs.UserToken = clientId;
            sendArgs.RemoteEndPoint = clientSocket.RemoteEndPoint;
            sendArgs.Completed += OnSend;
            clientSocket.SendAsync( sendArgs );
        }

        private void OnAcceptCompleted(object sender, SocketAsyncEventArgs e)
        {
            ProcessAccept( e );
        }

        /// <summary>
        /// The handler may set accepted to false, and then the socket is closed before it gets an
        /// id, and the next accept starts.
        /// </summary>
        private void ProcessAccept( SocketAsyncEventArgs e )
        {
            var socket = e.AcceptSocket;
            // Mono hands back a "connected" socket for an accept aborted by Dispose, so the
            // error is checked as well.
            if (e.SocketError == SocketError.Success && socket.Connected)
            {
                var clientAccepted = true;
                if (this.OnClientConnecting != null)
                {
                    this.OnClientConnecting( this, socket, ref clientAccepted );
                }

                if (!clientAccepted)
                {
                    socket.Dispose();
                    StartAccept();
                    return;
                }

                int clientId;
                // Takes the current value, then increments, so ids run 0, 1, 2 and so on.
                lock (globalSyncRoot)
                {
                    clientId = lastClientId;
                    lastClientId++;
                }
                
                // The entry is added before the receive is armed, so ProcessReceive's lookup finds
                // it.
                lock (connectedClients)
                {
                    connectedClients.Add( clientId, socket );
                }

                var readEvent = new SocketAsyncEventArgs();
                readEvent.UserToken = clientId;
                readEvent.Completed += OnReceive;
                readEvent.SetBuffer( new byte[ReceiveBufferLength], 0, ReceiveBufferLength );
                // False means the receive finished synchronously, so it is processed here;
                // OnMessageReceived can then fire before OnClientConnected.
                if (!socket.ReceiveAsync( readEvent ))
                {
                    ProcessReceive( readEvent );
                }

                // An accept that fails, as when the listening socket is disposed, skips this block
                // and posts no new accept, so the accept loop ends there.
                StartAccept();

                FireClientConnected( clientId );
            }
        }

        private void ProcessReceive(SocketAsyncEventArgs args)
        {
            var clientId = (int) args.UserToken;
            // Ids below zero are not processed.
            if (clientId < 0) { return; }

            Socket clientSocket;
            lock (connectedClients)
            {
                // A client already removed is dropped here, and no further receive is armed,
                // ending its receive loop.
                if (!connectedClients.TryGetValue( clientId, out clientSocket )) { return; }
            }

            // Zero bytes means the peer shut down its side, reported as a disconnect without
            // error.
            if (args.BytesTransferred == 0)
            {
                FireClientDisconnected( clientId, false );

                return;
            }

            // The next receive uses a new buffer and is armed before the handler runs, so the
            // bytes decoded below are not overwritten while more data arrives.
            var readEvent = new SocketAsyncEventArgs();
            readEvent.UserToken = clientId;
            readEvent.Completed += OnReceive;
            readEvent.SetBuffer( new byte[ReceiveBufferLength], 0, ReceiveBufferLength );
            bool pending = clientSocket.ReceiveAsync( readEvent );

            var message = Encoding.UTF8.GetString( args.Buffer, args.Offset, args.BytesTransferred );

            if (this.OnMessageReceived != null)
            {
                this.OnMessageReceived( this, clientId, message );
            }

            // A synchronous completion is processed only after this message's handler has
            // returned, keeping messages in order.
            if (!pending)
            {
                ProcessReceive( readEvent );
            }
        }

        private void OnReceive(object sender, SocketAsyncEventArgs args)
        {
            ProcessReceive( args );
        }

        /// <summary>
        /// Disposes only the listening socket, which makes the pending accept complete with an
        /// error; connected client sockets stay in connectedClients.
        /// </summary>
        public void Dispose()
        {
            lock (connectedClients)
            {
                if (this.socket != null)
                {
                    this.socket.Dispose();
                }
                this.socket = null;
            }
        }
    }
}
