/*
 * Defines the JSON-RPC message shapes. JsonRPCId holds only the id, so any message can be read for
 * its id alone; Request adds the method and params.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace JsonRPC
{
    [DataContract]
    public class JsonRPCId
    {
        [DataMember( Name = "id", Order = 2 )]
        public int Id { get; set; }
    }

    [DataContract]
    public class Request : JsonRPCId
    {
        /// <summary>
        /// Incremented atomically, so concurrent callers receive distinct ids.
        /// </summary>
        private static int generatedId = 0;

        public Request()
        {
        }

        public Request( string interfaceName, string methodName, params object[] parameters )
        {
            // Increment returns the new value, so subtracting one makes ids start at zero: the
            // first call moves generatedId from 0 to 1 and gets Id 0.
            Id = System.Threading.Interlocked.Increment( ref generatedId ) - 1;

            Method = interfaceName + "." + methodName;
            Parameters = parameters;
        }

        [DataMember( Name="method", Order = 0 )]
        public string Method { get; set; }
        [DataMember( Name = "params", Order = 1 )]
        public object[] Parameters { get; set; }

        public string InterfaceName
        {
            get
            {
                // Everything before the last dot is the interface name, so "JsonRPC.ICalc.Add"
                // gives "JsonRPC.ICalc". A method with no dot gives an empty string.
                var splitString = Method.Split('.');

                return string.Join(".", splitString.Take(splitString.Length - 1).ToArray());
            }
        }

        public string MethodName
        {
            get
            {
                var splitString = Method.Split('.');
                return splitString.Skip(splitString.Length - 1).FirstOrDefault();
            }
        }

        internal string ToJsonString( RPCHost host )
        {
            return host.ToJsonString( this );
        }
    }
}
