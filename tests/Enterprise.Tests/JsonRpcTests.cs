/*
 * Tests the JsonRPC library over loopback TCP. A MessageServer and MessageClients exchange text
 * through events, an RPCHost on each side turns interface calls into messages and back, and a
 * LocalRPCHost runs calls in-process. Each test picks a free port and hooks handlers that push
 * into blocking collections or set events. It then waits on those with timeouts of a few seconds,
 * so asynchronous delivery can be asserted in a fixed order. Calculator is the shared target: its
 * methods return a value, return an array, record a one-way call, and throw.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JsonRPC;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Carries no RPC attributes; the LocalRPCHost test reaches its Add by namespace, interface
    /// name and method name joined with dots.
    /// </summary>
    public interface ICalculator
    {
        int Add( int a, int b );
        string[] Split( string text );
        void Notify( string text );
        int Fail( string message );
    }

    /// <summary>
    /// The attributes give this interface and its method their own names; the test calls it only
    /// through a proxy of the same interface, so both ends resolve the same names.
    /// </summary>
    [RPCInterface( "calc" )]
    public interface INamedCalculator
    {
        [RPCMethod( "sum" )]
        int Add( int a, int b );
    }

    public class Calculator : ICalculator, INamedCalculator
    {
        /// <summary>
        /// Notify returns nothing to the caller, so tests wait on this collection to see that a
        /// one-way call arrived.
        /// </summary>
        public readonly BlockingCollection<string> Notified = new BlockingCollection<string>();
        public int Add( int a, int b ) { return a + b; }
        public string[] Split( string text ) { return text.Split( ',' ); }
        public void Notify( string text ) { Notified.Add( text ); }
        /// <summary>
        /// Throws so the remote test can check that the exception type and message come back to the
        /// caller.
        /// </summary>
        public int Fail( string message ) { throw new InvalidOperationException( message ); }
    }

    public class JsonRpcTests
    {
        /// <summary>
        /// Port 0 lets the operating system choose an unused loopback port; it is read back and the
        /// listener is released so a test can bind it.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener( IPAddress.Loopback, 0 );
            listener.Start();
            int port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void MessagesTravelBothWaysBetweenServerAndClients()
        {
            int port = FreePort();
            // The clients connect to server.Port rather than to port, so they use the port the
            // server actually reports.
            using (var server = new MessageServer( port, port + 5 ))
            {
                var connectedIds = new BlockingCollection<int>();
                var disconnected = new BlockingCollection<int>();
                var atServer = new BlockingCollection<string>();
                server.OnClientConnected += ( s, id ) => connectedIds.Add( id );
                server.OnClientDisconnected += ( s, id, byError ) => disconnected.Add( id );
                server.OnMessageReceived += ( s, id, text ) => atServer.Add( id + ":" + text );
                // The first connection is turned away; the server goes on accepting.
                int connecting = 0;
                // Interlocked.Increment returns 1 for the first connection, which is refused; the
                // next ones see 2 and 3 and are accepted.
                server.OnClientConnecting += ( object s, Socket socket, ref bool accepted ) => accepted = Interlocked.Increment( ref connecting ) > 1;
                // Created before the message clients, so this raw socket is the connection counted
                // first.
                var refused = new TcpClient( "127.0.0.1", server.Port );

                var atFirst = new BlockingCollection<string>();
                var atSecond = new BlockingCollection<string>();
                var first = new MessageClient( "127.0.0.1", server.Port );
                first.OnMessageReceived += ( s, text ) => atFirst.Add( text );
                int firstId;
                // Waiting for the first id before creating the second client keeps each id paired
                // with the right client.
                Assert.True( connectedIds.TryTake( out firstId, 5000 ) );
                var second = new MessageClient( "127.0.0.1", server.Port );
                second.OnMessageReceived += ( s, text ) => atSecond.Add( text );
                int secondId;
                Assert.True( connectedIds.TryTake( out secondId, 5000 ) );
                Assert.NotEqual( firstId, secondId );

                first.Send( "hello" );
                string received;
                Assert.True( atServer.TryTake( out received, 5000 ) );
                // The server's event passes the sender's id, so the joined string shows which
                // client sent the text.
                Assert.Equal( firstId + ":hello", received );

                server.Send( secondId, "only second" );
                Assert.True( atSecond.TryTake( out received, 5000 ) );
                Assert.Equal( "only second", received );

                server.Send( "everyone" );
                Assert.True( atFirst.TryTake( out received, 5000 ) );
                Assert.Equal( "everyone", received );
                Assert.True( atSecond.TryTake( out received, 5000 ) );
                Assert.Equal( "everyone", received );
                // After the single broadcast has been taken, nothing else may be waiting for the
                // first client, so this short wait must time out.
                Assert.False( atFirst.TryTake( out received, 200 ), "a message to one client reached another" );

                first.Dispose();
                int gone;
                // Disposing the client shows up at the server as a disconnect carrying the first
                // client's id.
                Assert.True( disconnected.TryTake( out gone, 5000 ) );
                Assert.Equal( firstId, gone );
                second.Dispose();
                refused.Close();
            }
        }

        [Fact]
        public void RemoteCallsReturnResultsAndErrorsAndDeliverOneWayCalls()
        {
            int port = FreePort();
            using (var server = new MessageServer( port ))
            {
                var serverHost = new RPCHost( server );
                var calculator = new Calculator();
                serverHost.RegisterInterface<ICalculator>( calculator, true );
                // One Calculator instance serves both interfaces, so calls through either proxy
                // reach the same object.
                serverHost.RegisterInterface<INamedCalculator>( calculator );

                var up = new ManualResetEventSlim();
                server.OnClientConnected += ( s, id ) => up.Set();
                var client = new MessageClient( "127.0.0.1", port );
                // The server must have the connection before the client's RPCHost and proxies are
                // built.
                Assert.True( up.Wait( 5000 ) );
                var clientHost = new RPCHost( client );
                // Registered on the client side, which receives Split's string[] result.
                clientHost.AddKnownType<string[]>();
                var proxy = clientHost.GetProxy<ICalculator>();

                Assert.Equal( 5, proxy.Add( 2, 3 ) );
                Assert.Equal( new[] { "a", "b", "c" }, proxy.Split( "a,b,c" ) );
                Assert.Equal( 9, clientHost.GetProxy<INamedCalculator>().Add( 4, 5 ) );

                // The call returns nothing, so the test checks the Notified collection to see that
                // it arrived.
                proxy.Notify( "ping" );
                string note;
                Assert.True( calculator.Notified.TryTake( out note, 5000 ) );
                Assert.Equal( "ping", note );

                // The InvalidOperationException thrown on the server reaches the caller with the
                // same type and message.
                var error = Assert.Throws<InvalidOperationException>( () => proxy.Fail( "broken" ) );
                Assert.Equal( "broken", error.Message );
                client.Dispose();
            }
        }

        [Fact]
        public void LocalHostRunsCallsInProcess()
        {
            // No server or client here: calls go through the host's proxy, or through a JSON
            // request string passed to Invoke.
            var host = new LocalRPCHost();
            host.RegisterInterface<ICalculator>( new Calculator() );

            Assert.Equal( 7, host.GetProxy<ICalculator>().Add( 3, 4 ) );
            // The request gives an id, the full method name and positional params; for 1 + 2 the
            // response has no error and a RawResult of 3.
            var response = host.Invoke( "{\"id\":1,\"method\":\"Enterprise.Tests.ICalculator.Add\",\"params\":[1,2]}" );
            Assert.Null( response.Error );
            Assert.Equal( 3, response.RawResult );

            // An unknown method name returns a response whose error id is
            // MethodOrInterfaceNotFound rather than throwing.
            var missing = host.Invoke( "{\"id\":2,\"method\":\"nothing.Here\",\"params\":[]}" );
            Assert.Equal( JsonRPCErrorId.MethodOrInterfaceNotFound, missing.Error.ErrorId );
        }
    }
}
