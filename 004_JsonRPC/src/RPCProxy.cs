/*
 * Base class of the proxy types built by InterfaceObjectFactory. Each generated interface method
 * packs its arguments into an array and calls InvokeMethod, which builds a Request and hands it to
 * Host. Methods with a plain return type block until the response completes. Methods returning a
 * Response subtype get the pending response back at once.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace JsonRPC
{
    public class RPCProxy
    {
        const int BlockingCallTimeOutMilliseconds = 10000;

        internal RPCHostBase Host;

        internal Type Interface;

        public object InvokeMethod( MethodInfo methodInfo, object[] args )
        {
            // Methods marked RPCIgnore send nothing and return null.
            RPCIgnoreAttribute ignoreAttribute = methodInfo.GetCustomAttributes( typeof( RPCIgnoreAttribute ), true ).FirstOrDefault() as RPCIgnoreAttribute;
        
            if( ignoreAttribute != null )
            {
                return null;
            }

            RPCMethodAttribute methodOverrideAttribute = methodInfo.GetCustomAttributes( typeof( RPCMethodAttribute ), true ).FirstOrDefault() as RPCMethodAttribute;
            // Interface is read here without a null check, so it must be set, along with Host,
            // before any call.
            RPCInterfaceAttribute interfaceAttribute = Interface.GetCustomAttributes( typeof( RPCInterfaceAttribute ), true ).FirstOrDefault() as RPCInterfaceAttribute;
        
            Request request = new Request(
                (interfaceAttribute == null || string.IsNullOrEmpty(interfaceAttribute.Name) )? Interface.FullName : interfaceAttribute.Name,
                (methodOverrideAttribute == null || string.IsNullOrEmpty(methodOverrideAttribute.Name) ) ? methodInfo.Name : methodOverrideAttribute.Name,
                args );
        
            if( methodInfo.ReturnType != typeof( void ) && !methodInfo.ReturnType.IsSubclassOf( typeof( Response ) ) )
            {
                Response response = null;
                try
                {
                    // RPCHost registers this response under the request id before returning it,
                    // and HandleResponse later fills the same object.
                    response = Host.Invoke( request, methodInfo.ReturnType );
                
                    using( AutoResetEvent autoEvent = new AutoResetEvent( false ) )
                    {
                        response.OnCompleted += (r) =>
                        {
                            try
                            {
                                autoEvent.Set();
                            }
                            catch( ObjectDisposedException )
                            {
                            }
                        };

                        // Waits at most 10000 ms, that is 10 seconds. A response completed before
                        // the handler was attached (always so for LocalRPCHost) needs no wait.
                        if( !response.IsCompleted && !autoEvent.WaitOne( BlockingCallTimeOutMilliseconds ) )
                        {
                            throw new TimeoutException( string.Format( "Operation timed out, blocking calls should never take more than {0} milliseconds.", BlockingCallTimeOutMilliseconds ) );
                        }

                        // Remote errors are turned back into local exceptions by ErrorId, so a
                        // remote ArgumentException arrives as an ArgumentException with the same
                        // message.
                        if( response.Error != null ) 
                            throw response.Error.ToException();

                        return response.RawResult;
                    }
                }
                catch // Capture any error so it doesnt get stuck in limbo forever.
                {
                    // Removing the entry stops a reply that arrives after a timeout or error from
                    // being matched; HandleResponse then finds no id and returns false.
                    if (Host is RPCHost && response != null)
                    {
                        ((RPCHost) Host).RemovePendingResponseEntry(response.Id);
                    }

                    throw;
                }
            }
            else return Host.Invoke( request, methodInfo.ReturnType.GetGenericArguments().FirstOrDefault() );
        }
    }
}
