/*
 * Sends RPC requests and answers incoming ones over either a MessageClient or a MessageServer,
 * depending on which constructor was used. Incoming text is buffered and cut into complete JSON
 * messages. Each message is handled on its own task: first as a request, which is run locally and
 * answered, otherwise as a response matched by id to a Response waiting in pendingResponses. A
 * disconnect completes every waiting response with an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;

namespace JsonRPC
{
    public class RPCHost : RPCHostBase
    {
        private MessageClient client;
        private MessageServer server;

        /// <summary>
        /// Maps request ids to the Response objects already returned to callers. Every access locks
        /// this dictionary because replies arrive on task threads.
        /// </summary>
        private Dictionary<int,Response> pendingResponses = new Dictionary<int,Response>();
        /// <summary>
        /// Holds received text that does not yet form a complete JSON message; it carries over
        /// between calls to Receive.
        /// </summary>
        private string receivedDataBuffer = string.Empty;

        public RPCHost( MessageClient client, IEnumerable<Type> knownTypes = null ) : base(knownTypes)
        {
            this.client = client;
            this.client.OnMessageReceived += new MessageClient.MessageReceivedHandler( client_OnMessageReceived );
            this.client.OnDisconnected += new MessageClient.DisconnectedHandler(client_OnDisconnected);
        }

        public RPCHost(MessageServer server, IEnumerable<Type> knownTypes = null) : base(knownTypes)
        {
            this.server = server;
            this.server.OnMessageReceived += new MessageServer.MessageReceivedHandler(server_OnMessageReceived);
        }

        public override Response Invoke( Request jsonRequest, Type returnType )
        {
            if( returnType == typeof(void) )
            {
                returnType = null;
            }

            if( server != null )
            {
                // In server mode the request is sent without a pending entry, so no reply is
                // awaited and null is returned.
                server.Send( jsonRequest.ToJsonString( this ) );
                return null;
            }
            else if( client != null )
            {
                // The lock covers both Send and Add. A reply that arrives in between waits for
                // this lock in HandleResponse, so it finds the entry.
                lock( pendingResponses )
                {
                    if( returnType != null )
                    {
                        Type responseType = typeof(Response<>);
                        Type[] constructedTypes = {returnType};
                        Type constructedResponseType = responseType.MakeGenericType(constructedTypes);
                        // Response<returnType> is built by reflection so the reply can later be
                        // deserialized into the right result type; an int return type gives
                        // Response<int>.
                        Response response = (Response) Activator.CreateInstance(constructedResponseType);
                        response.Id = jsonRequest.Id;

                        client.Send( jsonRequest.ToJsonString( this ) );
                        pendingResponses.Add( jsonRequest.Id, response );
                    
                        return response;
                    }
                    else
                    {
                        client.Send( jsonRequest.ToJsonString( this ) );
                    }
                }
            }

            return null;
        }

        private void server_OnMessageReceived(object sender, int clientId, string message)
        {
            Receive(clientId, message);
        }

        private void client_OnMessageReceived( object sender, string message )
        {
            Receive(-1, message);
        }

        private void Receive( int clientId, string message )
        {
            lock(syncRoot)
            {
                List<string> dataReceived = new List<string>();
                var startingBuffer = this.receivedDataBuffer;
            
                try
                {
                    receivedDataBuffer += message;

                    startingBuffer = this.receivedDataBuffer;

                    int endIndex;
                    // Each pass handles the text up to and including endIndex and keeps the rest.
                    // Once the index is negative, the remainder waits for more data.
                    while( ( endIndex = IndexOfJsonEndElement( receivedDataBuffer ) ) >= 0 )
                    {
                        string completedMessage = receivedDataBuffer.Substring( 0, endIndex + 1 );
                        dataReceived.Add( completedMessage );

                        receivedDataBuffer = receivedDataBuffer.Remove( 0, endIndex + 1 );

                        HandleMessage( clientId, completedMessage );
                    }
                } 
                catch ( Exception ex )
                {
                    // Logs the buffer as it was after appending, the messages cut from it so far,
                    // and the exception, then rethrows the original exception. Any failure while
                    // logging is ignored.
                    try
                    {
                        string eventSource = "JsonRPC";
                
                        if ( !EventLog.SourceExists( eventSource ) )
                        {
                            EventLog.CreateEventSource( eventSource, eventSource );
                        }

                        EventLog eventLog = new EventLog();
                        eventLog.Source = eventSource;

                        var debugLog = startingBuffer + ": " + String.Join(", ", dataReceived.ToArray()) + "\n\n" + ex.StackTrace + "\n\n" + ex.Message;
                    
                        eventLog.WriteEntry(debugLog, EventLogEntryType.Error);
                    }
                    catch { }

                    throw;
                }
            }
        }

        /// <summary>
        /// Dispatch runs on a new task so the syncRoot lock in Receive is not held while a request
        /// is invoked; exceptions there are swallowed.
        /// </summary>
        private void HandleMessage( int clientId, string completedMessage )
        {
            (new Task( () =>
            {
                try
                {
                    if( !HandleRequest( completedMessage, clientId ) )
                    {
                        HandleResponse( completedMessage );
                    }
                }
                catch
                {
                }
            }
            ) ).Start();
        }

        private void client_OnDisconnected(object sender, bool disconnectedByError)
        {
            lock(pendingResponses)
            {
                // ToArray copies the entries so they can be removed during the loop. Each waiting
                // call gets an InvalidOperationException error, which RPCProxy rethrows as an
                // InvalidOperationException.
                foreach (var pendingResponse in pendingResponses.ToArray())
                {
                    pendingResponses.Remove(pendingResponse.Key);

                    pendingResponse.Value.Error = new Error(new InvalidOperationException("Disconnected"));

                    pendingResponse.Value.IsCompleted = true;
                    pendingResponse.Value.FireOnCompleted();
                }
            }
        }

        private bool HandleRequest( string message, int clientId )
        {
            var serializer = new DataContractJsonSerializer( typeof( JsonRPCId ), KnownTypes );
            using( MemoryStream memoryStream = new MemoryStream( Encoding.UTF8.GetBytes( message ) ) )
            {
                // The id is read on its own first, so an error reply can still carry it if reading
                // the full Request or invoking it fails.
                var idHoldingObject = (JsonRPCId) serializer.ReadObject( memoryStream );

                memoryStream.Position = 0;

                string jsonResponse = null;

                try
                {
                    serializer = new DataContractJsonSerializer( typeof( Request ), KnownTypes );
                    var request = (Request) serializer.ReadObject( memoryStream );

                    // A message without a method is not a request; returning false lets
                    // HandleMessage try it as a response.
                    if (string.IsNullOrEmpty(request.Method))
                    {
                        return false;
                    }

                    var response = InvokeLocal( request );

                    jsonResponse = response.ToJsonString( this );
                }
                catch ( Exception ex )
                {
                    Response<object> dummyResponse = new Response<object>{ Id = idHoldingObject.Id, Error = new Error(ex) } ;
                    jsonResponse = dummyResponse.ToJsonString( this );
                }

                // The reply goes back over the same connection; in server mode it goes to the
                // client the request came from.
                if( client != null )
                {
                    client.Send( jsonResponse );
                }
                else if( server != null )
                {
                    server.Send( clientId, jsonResponse );
                }
            }

            return true;
        }

        private bool HandleResponse( string message )
        {
            var serializer = new DataContractJsonSerializer( typeof( JsonRPCId ), KnownTypes );
            using( MemoryStream memoryStream = new MemoryStream( Encoding.UTF8.GetBytes( message ) ) )
            {
                var idHoldingObject = (JsonRPCId) serializer.ReadObject( memoryStream );

                memoryStream.Position = 0;

                Response storedResponse;

                lock(pendingResponses)
                {
                    // An unknown id, such as one removed after a timeout, is left unhandled.
                    // Removing the entry inside the lock means each pending response is completed
                    // only once.
                    if( !pendingResponses.TryGetValue( idHoldingObject.Id, out storedResponse ) )
                    {
                        return false;
                    }

                    pendingResponses.Remove( idHoldingObject.Id );
                }

                // Deserializing with the stored object's concrete type, such as Response<int>,
                // gives the result its proper type.
                serializer = new DataContractJsonSerializer( storedResponse.GetType(), KnownTypes );

                Response returnResponse = (Response) serializer.ReadObject( memoryStream );

                // The fields are copied onto the stored object because that is the instance the
                // caller holds and waits on.
                storedResponse.Error = returnResponse.Error;
                storedResponse.RawResult = returnResponse.RawResult;
                storedResponse.IsCompleted = true;
                storedResponse.FireOnCompleted();
            }

            return true;
        }

        internal void RemovePendingResponseEntry(int id)
        {
            lock (pendingResponses)
            {
                pendingResponses.Remove(id);
            }
        }
    }

}
