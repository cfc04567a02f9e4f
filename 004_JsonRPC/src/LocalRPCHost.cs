/*
 * Runs RPC requests in-process through the base class's InvokeLocal instead of sending them,
 * taking either a Request object or a JSON string that is parsed using the host's KnownTypes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace JsonRPC
{
    public class LocalRPCHost : RPCHostBase
    {
        public LocalRPCHost( IEnumerable<Type> knownTypes = null ) : base(knownTypes)
        {
        }

        public override Response Invoke( Request jsonRequest, Type returnType )
        {
            // The returnType argument is not used here; the result comes straight from
            // InvokeLocal.
            return InvokeLocal( jsonRequest );
        }

        public Response Invoke( string requestString )
        {
            var serializer = new DataContractJsonSerializer( typeof( JsonRPCId ), KnownTypes );

            using( MemoryStream memoryStream = new MemoryStream( Encoding.UTF8.GetBytes( requestString ) ) )
            {
                var idHoldingObject = (JsonRPCId)serializer.ReadObject( memoryStream );

                // Rewind so that the second serializer reads the same text from the start.
                memoryStream.Position = 0;

                serializer = new DataContractJsonSerializer( typeof( Request ), KnownTypes );

                var request = (Request)serializer.ReadObject( memoryStream );
            
                return InvokeLocal( request );
            }
        }
    }

}
