using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace JsonRPC
{
    /// <summary>
    /// Emits one proxy class per interface, deriving from RPCProxy, and caches it. The cache
    /// dictionary is not locked.
    /// </summary>
    static class InterfaceObjectFactory
    {
        static Dictionary<Type, Type> typeMap = new Dictionary<Type, Type>();
        public static Type ConstructType<T>()
        {
            Type result = null;
            if ( typeMap.TryGetValue( typeof( T ), out result ) )
            {
                return result;            
            }

            // Each uncached interface gets its own dynamic assembly of the same name.
            AssemblyName assemblyName = new AssemblyName( "JsonRPCDynamicAssembly" );
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly( assemblyName, AssemblyBuilderAccess.Run );

            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule( "JsonRPCDynamicAssembly.dll" );
            
            Type interfaceType = typeof(T);
            
            // Type names are built from interfaceType.Name only, so interfaces with the same short
            // name in different namespaces still end up in separate assemblies.
            TypeBuilder builder = moduleBuilder.DefineType( typeof( InterfaceObjectFactory ).Namespace + ".InterfaceRPCProxy.ImplOf" + interfaceType.Name, TypeAttributes.NotPublic, typeof( RPCProxy ), new Type[] {interfaceType} );

            ConstructorInfo objectConstructor = typeof( object ).GetConstructor( Type.EmptyTypes ); // Cache constructor        

            ConstructorBuilder constructorBuilder = builder.DefineConstructor( MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes ); // Make a public constructor with no params.
            ILGenerator constructorIL = constructorBuilder.GetILGenerator();
            constructorIL.Emit( OpCodes.Ldarg_0 );
                
            // Calls object's constructor directly, skipping RPCProxy's. Host and Interface are
            // therefore left unset until someone assigns them.
            constructorIL.Emit( OpCodes.Call, objectConstructor ); // Call the base constructor

            constructorIL.Emit( OpCodes.Ret ); // Exit
            
            List<MethodInfo> methods = new List<MethodInfo>();
            AddMethodsToList( methods, interfaceType );

            List<PropertyInfo> properties = new List<PropertyInfo>();
            AddPropertiesToList( properties, interfaceType );

            // Properties come first, because CreateProperties removes their accessors from the
            // methods list so they are not turned into remote calls.
            CreateProperties( builder, methods, properties );
            CreateMethods( builder, methods );

            result = builder.CreateType();
            typeMap.Add( typeof(T), result );

            return result;
        }

        private static void CreateMethods( TypeBuilder typeBuilder, List<MethodInfo> methods )
        {
            // Loop over the rest of the remaining methods and add their implementation.
            foreach( MethodInfo methodInfo in methods )
            {
                var returnType = methodInfo.ReturnType;
                List<Type> parameterTypes = new List<Type>();
                foreach( var parameterInfo in methodInfo.GetParameters() )
                {
                    parameterTypes.Add( parameterInfo.ParameterType );
                }

                MethodBuilder builder = typeBuilder.DefineMethod(
                    methodInfo.Name,
                    ( MethodAttributes.Public ) | MethodAttributes.Virtual,
                    returnType,
                    parameterTypes.ToArray() );
                
                ILGenerator methodIL = builder.GetILGenerator();
                
                ParameterInfo[] methodParameters = methodInfo.GetParameters();
                
                LocalBuilder parameterObjectArrayLocal = methodIL.DeclareLocal( typeof( object[] ) );

                // Ldc_I4_S takes a signed byte, so this emitted code holds only for methods with
                // at most 127 parameters.
                methodIL.Emit( OpCodes.Ldc_I4_S, methodParameters.Length ); // Push num items on stack
                methodIL.Emit( OpCodes.Newarr, typeof( object ) ); // Instantiate a new array w/ length = num items on the stack
                methodIL.Emit( OpCodes.Stloc, parameterObjectArrayLocal ); // Pop a reference to that array into null slot (zero) local for later.

                if( methodParameters.Length > 0 )
                {
                    methodIL.Emit( OpCodes.Ldloc, parameterObjectArrayLocal ); // Adds reference to the array
                    
                    // Loop over the parameters, dynamically add ldc calls for an array with values inline
                    for( int x = 0; x < methodParameters.Length; ++x )
                    {
                        methodIL.Emit( OpCodes.Ldc_I4_S, x ); // Push index onto the stack (will be used by stelem later)
                        // Argument 0 is this, so parameter x is argument x + 1.
                        methodIL.Emit( OpCodes.Ldarg, x + 1 ); // Push item onto the stack

                        // Box value types so they're objects.
                        Type parameterType = methodParameters[x].ParameterType;
                        // Reference types are stored as they are. Value types and generic
                        // parameters must be boxed before Stelem_Ref.
                        if( parameterType.IsValueType || parameterType.IsGenericParameter )
                        {
                            methodIL.Emit( OpCodes.Box, parameterType );
                        }

                        // Store the value on the stack into the array
                        methodIL.Emit( OpCodes.Stelem_Ref ); // Pops the array reference, the index, and the value.
                        // Reloads the array reference for the next element. After the last
                        // parameter one extra reference stays on the stack and is stored back
                        // below.
                        methodIL.Emit( OpCodes.Ldloc, parameterObjectArrayLocal );
                    }
                    methodIL.Emit( OpCodes.Stloc, parameterObjectArrayLocal ); // Pops the reference to the array into the local
                }
            
                MethodInfo invokeMethodInfo = typeof( RPCProxy ).GetMethod( "InvokeMethod", BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof( MethodInfo ), typeof( object[] ) }, null );
            
                //Handle RPC request generation call.
                methodIL.Emit( OpCodes.Ldarg_0 ); // Adds reference to this instance.
                // Ldtoken followed by GetMethodFromHandle gives each emitted method its own
                // interface MethodInfo, which InvokeMethod uses for attributes and naming.
                methodIL.Emit( OpCodes.Ldtoken, methodInfo ); // Push the method token onto the stack.
                methodIL.Emit( OpCodes.Call, typeof( System.Reflection.MethodBase ).GetMethods().First(
                    (m) => { return m.Name == "GetMethodFromHandle" && m.GetParameters().Length == 1; } ) ); // get methodInfo from token on top of stack.
                methodIL.Emit( OpCodes.Castclass, typeof( MethodInfo ) ); // Cast result to method info type.
                methodIL.Emit( OpCodes.Ldloc, parameterObjectArrayLocal ); // Push the reference on the top of the stack.
                methodIL.Emit( OpCodes.Call, invokeMethodInfo );

                if( methodInfo.ReturnType != typeof( void ) ) // If it has a return value, unbox it.
                {
                    // Unbox_Any turns the object result back into the declared type. A null result
                    // for a value-type return throws here.
                    methodIL.Emit( OpCodes.Unbox_Any, methodInfo.ReturnType );
                }
                else
                {
                    methodIL.Emit( OpCodes.Pop );
                }

                methodIL.Emit( OpCodes.Ret ); // Pops the reference into the return value.

                typeBuilder.DefineMethodOverride( builder, methodInfo );
            }

        }

        /// <summary>
        /// Interface properties become local field-backed stubs and never become remote calls.
        /// </summary>
        private static void CreateProperties( TypeBuilder typeBuilder, List<MethodInfo> methods, List<PropertyInfo> properties )
        {
            // Make auto properties stub implementations and remove the corresponding methods from the list.
            foreach( var property in properties )
            {
                var name = property.Name;
                var type = property.PropertyType;

                // When properties with the same name are inherited through several base
                // interfaces, each one defines its own field.
                var field = typeBuilder.DefineField( "_" + name, type, FieldAttributes.Private );

                var getInfo = property.GetGetMethod();
                if( (MethodInfo) null != getInfo )
                {
                    methods.Remove( getInfo );
                    MethodBuilder getter = typeBuilder.DefineMethod( getInfo.Name,
                        ( MethodAttributes.Public ) | MethodAttributes.Virtual,
                        type,
                        Type.EmptyTypes );

                    ILGenerator getIL = getter.GetILGenerator();
                    getIL.Emit( OpCodes.Ldarg_0 );
                    getIL.Emit( OpCodes.Ldfld, field );
                    getIL.Emit( OpCodes.Ret );
                    typeBuilder.DefineMethodOverride( getter, getInfo );
                }

                var setInfo = property.GetSetMethod();
                if( (MethodInfo) null != setInfo )
                {
                    methods.Remove( setInfo );
                    MethodBuilder setter = typeBuilder.DefineMethod( setInfo.Name,
                        ( MethodAttributes.Public ) | MethodAttributes.Virtual,
                        typeof( void ),
                        new Type[] {property.PropertyType} );

                    ILGenerator setIL = setter.GetILGenerator();
                    setIL.Emit( OpCodes.Ldarg_0 );
                    setIL.Emit( OpCodes.Ldarg_1 );
                    setIL.Emit( OpCodes.Stfld, field );
                    setIL.Emit( OpCodes.Ret );
                    typeBuilder.DefineMethodOverride( setter, setInfo );
                }
            }
        }

        /// <summary>
        /// Base interfaces are collected explicitly because GetProperties on an interface does not
        /// return inherited members. GetInterfaces already lists every base once, so each is added once.
        /// </summary>
        private static void AddPropertiesToList( List<PropertyInfo> properties, Type interfaceType )
        {
            properties.AddRange( interfaceType.GetProperties() );

            // Add properties from base interfaces.
            foreach( var subInterface in interfaceType.GetInterfaces() )
            {
                properties.AddRange( subInterface.GetProperties() );
            }
        }

        /// <summary>
        /// Same collection for methods; a duplicated base method would be defined and overridden
        /// twice.
        /// </summary>
        private static void AddMethodsToList( List<MethodInfo> methods, Type interfaceType )
        {
            methods.AddRange( interfaceType.GetMethods() );

            // Add methods from base interfaces.
            foreach( var subInterface in interfaceType.GetInterfaces() )
            {
                methods.AddRange( subInterface.GetMethods() );
            }
        }
    }
}
