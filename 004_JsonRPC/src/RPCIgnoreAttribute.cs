/*
 * Marks interface methods that RPC dispatch and known-type registration skip.
 */
using System;

namespace JsonRPC
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class RPCIgnoreAttribute : Attribute
    {
        public RPCIgnoreAttribute()
        {
        }
    }
}
