/*
 * Marks an interface with a Name; when that Name is non-empty, RPCProxy sends it in place of the
 * interface's full name.
 */
using System;

namespace JsonRPC
{
    [AttributeUsage(AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
    public class RPCInterfaceAttribute : Attribute
    {
        public string Name;
    
        public RPCInterfaceAttribute()
        {
        }

        public RPCInterfaceAttribute(string name)
        {
            Name = name;
        }
    }
}
