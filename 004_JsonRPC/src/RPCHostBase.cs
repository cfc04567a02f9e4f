/*
 * Shared base of an RPC host that both calls remote interfaces and serves local ones. Outgoing
 * calls turn an interface type and method name into a Request whose interface name comes from
 * RPCInterfaceAttribute or the type's full name, and hand it to the abstract Invoke that
 * subclasses implement. Incoming requests go through InvokeLocal: the registered interface is
 * found by the same naming rule, the method by name and parameter count, arguments are converted
 * to the parameter types and the method is invoked by reflection. The result or exception is
 * wrapped in a Response carrying the request Id. The knownTypes list feeds
 * DataContractJsonSerializer in ToJsonString, and IndexOfJsonEndElement finds where the first
 * complete JSON object in a text ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MSJsonSerializer = System.Runtime.Serialization.Json.DataContractJsonSerializer;
using System.Runtime.Serialization.Json;
using System.IO;

namespace JsonRPC
{
    public abstract class RPCHostBase
    {
        /// <summary>
        /// returnType is null for calls made through Invoke&lt;TInterface&gt;, which expect no
        /// result.
        /// </summary>
        public abstract Response Invoke( Request jsonRequest, Type returnType );


        /// <summary>
        /// Maps interface type to the object that implements it; Dictionary.Add allows only one
        /// target per interface.
        /// </summary>
        protected Dictionary<Type, object> registeredRPCInterfaces = new Dictionary<Type, object>();
        public IEnumerable<Type> KnownTypes { get { return this.knownTypes; } }
        /// <summary>
        /// Passed to the serializer as known types; AddKnownType keeps it free of duplicates.
        /// </summary>
        protected List<Type> knownTypes = new List<Type>();
        protected object syncRoot = new object();


        /// <summary>
        /// A null list starts empty; AddRange keeps any duplicates in the given list, since it
        /// bypasses the Contains check.
        /// </summary>
        public RPCHostBase( IEnumerable<Type> knownTypes = null )
        {
            if (knownTypes != null)
            {
                this.knownTypes.AddRange( knownTypes );
            }


        }

        public void AddKnownType( Type type )
        {
            if (!knownTypes.Contains( type ))
            {
                knownTypes.Add( type );
            }
        }

        public void AddKnownType<T>()
        {
            AddKnownType( typeof( T ) );
        }

        /// <summary>
        /// List.Remove drops the first match and does nothing if the type is absent.
        /// </summary>
        public void RemoveKnownType( Type type )
        {
            knownTypes.Remove( type );
        }

        public void RemoveKnownType<T>()
        {
            RemoveKnownType( typeof( T ) );
        }

        /// <summary>
        /// Registers a local interface, which is implemented by the host (server)
        /// and can be called remotely by clients.
        /// </summary>
        public void RegisterInterface( System.Type interfaceType, object target, bool registerTypesUsedByInterface = false )
        {
            // Add throws on an interface that is already registered, and then no types are
            // registered.
            this.registeredRPCInterfaces.Add( interfaceType, target );

            if (registerTypesUsedByInterface)
            {
                RegisterTypesUsedByInterface( interfaceType );
            }
        }

        public void RegisterInterface<T>( object target, bool registerTypesUsedByInterface = false )
        {
            var type = typeof(T);
            RegisterInterface( type, target, registerTypesUsedByInterface );
        }

        /// <summary>
        /// GetMethods on an interface type returns only the methods it declares itself, so methods
        /// of inherited interfaces add no types here.
        /// </summary>
        private void RegisterTypesUsedByInterface( Type interfaceType )
        {
            var methodInfos = interfaceType.GetMethods();

            foreach (var item in methodInfos)
            {
                // Ignore methods that are marked with RPCIgnoreAttribute
                if (item.GetCustomAttributes( typeof( RPCIgnoreAttribute ), true ).Any()) { continue; }

                foreach (var pInfo in item.GetParameters())
                {
                    AddKnownType( pInfo.ParameterType );
                }

                if (item.ReturnType != typeof( void ))
                {
                    AddKnownType( item.ReturnType );
                }
            }
        }

        /// <summary>
        /// Removal is by interface type alone; the registration is dropped whatever target was
        /// registered.
        /// </summary>
        public void UnregisterInterface<T>( object target )
        {
            this.registeredRPCInterfaces.Remove( typeof( T ) );
        }

        /// <summary>
        /// Gets a proxy object, that implements the given interface remotely
        /// on the host (server).
        /// </summary>
        public T GetProxy<T>()
        {
            // The generated type is cast to RPCProxy and given this host and the interface type
            // before it is returned as T.
            var type = InterfaceObjectFactory.ConstructType<T>();
            var obj = Activator.CreateInstance( type );
            var proxy = (RPCProxy) obj;
            proxy.Host = this;
            proxy.Interface = typeof( T );
            return (T) obj;
        }

        /// <summary>
        /// Invokes the specified remote method on the server.
        /// </summary>
        /// <typeparam name="TInterface">Type of the interface, which the method belongs to</typeparam>
        /// <param name="methodName">Name of the method, or - if RPCMethodAttribute is used - the name specified with the attribute</param>
        /// <param name="args">Arguments used to invoke the method</param>
        public void Invoke<TInterface>( string methodName, params object[] args ) 
        {
            var interfaceType = typeof(TInterface);

            var rpcInterfaceAttribute = (RPCInterfaceAttribute) interfaceType.GetCustomAttributes( typeof( RPCInterfaceAttribute ), true ).FirstOrDefault();
            // Wire name is the attribute's Name when present and non-empty, otherwise FullName,
            // the same rule GetRegisteredInterface matches against.
            var interfaceName = (rpcInterfaceAttribute == null || string.IsNullOrEmpty( rpcInterfaceAttribute.Name )) ? interfaceType.FullName : rpcInterfaceAttribute.Name;

            var data = new Request( interfaceName, methodName, args );
            // A null returnType marks a call with no expected result; the Response is discarded.
            Invoke(data, null);
        }

        /// <summary>
        /// Invokes the specified remote method on the server and returns the result.
        /// </summary>
        /// <typeparam name="TReturnType">Type of the return value</typeparam>
        /// <typeparam name="TInterface">Type of the interface, which the method belongs to</typeparam>
        /// <param name="methodName">Name of the method, or - if RPCMethodAttribute is used - the name specified with the attribute</param>
        /// <param name="args">Arguments used to invoke the method</param>
        /// <returns>Returns the return value of the RPC</returns>
        public Response Invoke<TReturnType, TInterface>( string methodName, params object[] args )
        {
            var returnType = typeof( TReturnType );
            var interfaceType = typeof(TInterface);

            var rpcInterfaceAttribute = (RPCInterfaceAttribute) interfaceType.GetCustomAttributes( typeof( RPCInterfaceAttribute ), true ).FirstOrDefault();
            var interfaceName = (rpcInterfaceAttribute == null || string.IsNullOrEmpty( rpcInterfaceAttribute.Name )) ? interfaceType.FullName : rpcInterfaceAttribute.Name;

            var data = new Request( interfaceName, methodName, args );
            return Invoke( data, returnType );
        }

        protected Response InvokeLocal( Request jsonRPCData )
        {
            var interfaceName = jsonRPCData.InterfaceName;

            // TEST IF SERVER HAS AN INTERFACE WITH THE SPECIFIED NAME
            var interfaceKey = GetRegisteredInterface( interfaceName );
            // The default pair from GetRegisteredInterface has a null Value, so a target
            // registered as null is also reported as not registered.
            if (interfaceKey.Value == null)
            {
                return new Response<object>
                {
                    IsCompleted = true,
                    Id = jsonRPCData.Id,
                    Error = new Error( new NotImplementedException( "Interface with the name " + interfaceName + " is not registered." ) )
                };
            }

            return HandleInterfaceCall( interfaceKey.Key, interfaceKey.Value, jsonRPCData );
        }

        /// <summary>
        /// Builds one of four responses: a non-generic Response result is unwrapped into
        /// Response&lt;object&gt;; a void method gives Response&lt;object&gt;; a generic Response
        /// result is copied into a new instance of its own type; anything else goes into Response
        /// of the method's return type. Exceptions are reported in Error, never thrown, and Id is
        /// copied so the caller can match the reply.
        /// </summary>
        protected Response HandleInterfaceCall( Type interfaceType, object target, Request jsonRPCData )
        {
            var methodInfo = GetInterfaceMethod( interfaceType, jsonRPCData );

            if (methodInfo == null)
            {
                return new Response<object>
                {
                    IsCompleted = true,
                    Id = jsonRPCData.Id,
                    Error = new Error( new NotImplementedException( "Method with the name " + jsonRPCData.MethodName + " is not implemented." ) )
                };
            }

            Exception exception = null;

            object result = null;
            try
            {
                // Argument conversion errors are raised outside the target and land in the general
                // catch below.
                result = SafeInvokeMethod( target, jsonRPCData, methodInfo );
            }
            catch (TargetInvocationException ex)
            {
                // The target's own exception is the one that is mapped and sent back.
                exception = ex.InnerException;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (result is Response && (!result.GetType().IsGenericType))
            {
                return new Response<object>
                {
                    IsCompleted = true,
                    Result = ((Response) result).RawResult,
                    Id = jsonRPCData.Id,
                    Error = (exception == null) ? null : new Error( exception )
                };
            }

            // For a void method Invoke returns null, so Result is null whether or not it threw.
            if (methodInfo.ReturnType == typeof( void ))
            {
                return new Response<object>
                {
                    IsCompleted = true,
                    Result = result,
                    Id = jsonRPCData.Id,
                    Error = (exception == null) ? null : new Error( exception )
                };
            }

            // When the method threw, result is null and neither Response branch matches, so the
            // reply falls through to the typed response.
            if (result is Response && result.GetType().IsGenericType)
            {
                var type = result.GetType();
                var response = (Response) Activator.CreateInstance( type );
                response.IsCompleted = true;
                response.RawResult = ((Response) result).RawResult;
                response.Id = jsonRPCData.Id;
                response.Error = (exception == null) ? null : new Error( exception );

                return response;
            }

            // For a method returning int this makes Response<int>, with the boxed int as
            // RawResult.
            var responseGenericType = typeof( Response<> );
            var typeArgs = new Type[] { methodInfo.ReturnType };
            var genericType = responseGenericType.MakeGenericType( typeArgs );

            var responseInstance = (Response) Activator.CreateInstance( genericType );
            responseInstance.IsCompleted = true;
            responseInstance.RawResult = result;
            responseInstance.Id = jsonRPCData.Id;
            responseInstance.Error = (exception == null) ? null : new Error( exception );

            return responseInstance;
        }

        /// <summary>
        /// Arguments match parameters by position; sourceType holds the parameter type and destType
        /// the argument's runtime type. A long 5 for an int parameter is converted to int 5 by
        /// Convert.ChangeType.
        /// </summary>
        private object SafeInvokeMethod( object target, Request jsonRPCData, MethodInfo methodInfo )
        {
            var parameters = new object[jsonRPCData.Parameters.Length];
            var methodParameters = methodInfo.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (jsonRPCData.Parameters[i] == null)
                {
                    parameters[i] = null;
                    continue;
                }

                var sourceType = methodParameters[i].ParameterType;
                var destType = jsonRPCData.Parameters[i].GetType();
                if (sourceType != destType)
                {
                    // Both sides must implement IConvertible; a string "12" for an int parameter
                    // becomes 12, while a non-numeric string makes ChangeType throw, which is
                    // reported as the call's error.
                    var convertibleSource = sourceType.GetInterfaces().Any( iface => iface == typeof( IConvertible ) );
                    var convertibleDest = destType.GetInterfaces().Any( iface => iface == typeof( IConvertible ) );

                    if (convertibleSource && convertibleDest)
                    {
                        // A generic conversion could be possible
                        parameters[i] = Convert.ChangeType( jsonRPCData.Parameters[i], sourceType );
                        continue;
                    }
                }

                // object[] is not IConvertible, so arrays reach this branch; an object[] holding
                // 1L and 2L for an int[] parameter becomes int[] { 1, 2 }.
                if (sourceType != destType && sourceType.IsArray && destType == typeof( object[] ))
                {
                    // Array-fix
                    var arr = (object[]) jsonRPCData.Parameters[i];
                    var newArr = Array.CreateInstance( sourceType.GetElementType(), arr.Length );
                    for (int j = 0; j < arr.Length; j++)
                    {
                        newArr.SetValue( Convert.ChangeType( arr[j], sourceType.GetElementType() ), j );
                    }
                    parameters[i] = newArr;
                }
                else
                {
                    // A generic conversion seems to be not possible
                    parameters[i] = jsonRPCData.Parameters[i];
                }
            }
            // An argument of the wrong type makes Invoke throw ArgumentException directly, while
            // the target's own exceptions arrive wrapped in TargetInvocationException.
            return methodInfo.Invoke( target, parameters );
        }

        /// <summary>
        /// Returns the index of the brace that closes the first opening brace, or -1 if it has not
        /// arrived yet. Braces inside double- or single-quoted text, or after a backslash, do not
        /// count; for {"a":"}"}x the brace at 6 is inside quotes and 8 is returned.
        /// </summary>
        protected int IndexOfJsonEndElement( string json )
        {
            int bracketCount = 0;
            bool inString = false;
            bool inChar = false;
            bool escape = false;
            for (int i = 0; i < json.Length; i++)
            {
                // An escape covers only the next character; a second backslash clears it instead
                // of setting it, so a doubled backslash escapes nothing after it.
                bool newEscape = false;
                switch (json[i])
                {
                    case '{':
                        if (!escape && !inString && !inChar)
                        {
                            bracketCount++;
                        }
                        break;
                    case '}':
                        if (!escape && !inString && !inChar)
                        {
                            bracketCount--;
                            // Returns as soon as depth first gets back to zero, ignoring any text
                            // after that object.
                            if (bracketCount == 0)
                            {
                                return i;
                            }
                        }
                        break;
                    case '"':
                        if (!escape && !inChar)
                        {
                            inString = !inString;
                        }
                        break;
                    case '\'':
                        if (!escape && !inString)
                        {
                            inChar = !inChar;
                        }
                        break;
                    case '\\':
                        if (!escape)
                        {
                            newEscape = true;
                        }
                        break;
                    default:
                        break;
                }

                escape = newEscape;
            }

            return -1;
        }

        /// <summary>
        /// With no match, FirstOrDefault gives a pair whose Key and Value are null; if several
        /// match, the first in dictionary enumeration order wins.
        /// </summary>
        protected KeyValuePair<Type, object> GetRegisteredInterface( string interfaceName )
        {
            return this.registeredRPCInterfaces.FirstOrDefault( i =>
            {
                var attrNameAttribute = (RPCInterfaceAttribute) i.Key.GetCustomAttributes( typeof( RPCInterfaceAttribute ), true ).FirstOrDefault();
                if (attrNameAttribute != null && !string.IsNullOrEmpty( attrNameAttribute.Name ))
                {
                    return attrNameAttribute.Name == interfaceName;
                }

                return i.Key.FullName == interfaceName;
            } );
        }

        protected MethodInfo GetInterfaceMethod( Type interfaceType, Request jsonRPCData )
        {
            // Only the name and parameter count are compared, not parameter types, so among
            // overloads with the same count the first one GetMethods returns is used.
            var methodInfo = interfaceType.GetMethods().FirstOrDefault( method =>
            {
                // Ignore methods that are marked as RPCIgnore
                if (method.GetCustomAttributes( typeof( RPCIgnoreAttribute ), true ).FirstOrDefault() != null) { return false; }

                var rpcMethodAttribute = (RPCMethodAttribute) method.GetCustomAttributes( typeof( RPCMethodAttribute ), true ).FirstOrDefault();
                // When RPCMethodAttribute is present only its Name is compared, and the C# method
                // name is ignored.
                if (rpcMethodAttribute != null && rpcMethodAttribute.Name != jsonRPCData.MethodName) { return false; }
                if (rpcMethodAttribute == null && method.Name != jsonRPCData.MethodName) { return false; }

                var methodParameters = method.GetParameters();
                if (methodParameters.Length != jsonRPCData.Parameters.Length) { return false; }

                return true;
            } );

            return methodInfo;
        }

        public string ToJsonString<T>( T target )
        {
            // The serializer is built for the runtime type of target rather than T, with
            // KnownTypes for other types in the graph; a null target throws at GetType.
            var serializer = new MSJsonSerializer( target.GetType(), KnownTypes );
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject( stream, target );
                // The stream is rewound so the reader starts at the first written byte.
                stream.Position = 0;
                using (var reader = new StreamReader( stream ))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
