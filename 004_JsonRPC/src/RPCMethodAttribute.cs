/*
 * Defines a method-only attribute that carries a name string, with at most one per method.
 */
using System;

namespace JsonRPC
{
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public class RPCMethodAttribute : System.Attribute
	{
		public string Name;
		public RPCMethodAttribute(string name)
		{
			Name = name;
		}
	}
}
