// Part of the kiosk host stand-in: one of the kiosk's COM objects (the SiteCash object, the
// kiosk object, its UI and network objects, a device) as the plug-ins reach it through their
// interfaces. It answers the members it is given, by name; any other member throws
// NotSupportedException, as a member the kiosk does not offer would fail (E_NOTIMPL).
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace KioskHost
{
    public class k_ComObject : RealProxy, IRemotingTypeInfo
    {
        readonly Dictionary<string, Func<object[], object>> mk_Members;

        k_ComObject(Dictionary<string, Func<object[], object>> ak_Members) : base(typeof(MarshalByRefObject))
        {
            mk_Members = ak_Members;
        }

        /// <summary>The object, castable to any of the kiosk's interfaces; members by name (properties without "get_").</summary>
        public static object Create(Dictionary<string, Func<object[], object>> ak_Members)
        {
            return new k_ComObject(ak_Members).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type ak_Type, object ak_Object) { return ak_Type.IsInterface; }

        public override IMessage Invoke(IMessage ak_Message)
        {
            IMethodCallMessage lk_Call = (IMethodCallMessage)ak_Message;
            string ls_Name = lk_Call.MethodName.StartsWith("get_") ? lk_Call.MethodName.Substring(4) : lk_Call.MethodName;
            Func<object[], object> lk_Member;
            if (ls_Name == "GetHashCode")
                return new ReturnMessage(mk_Members.GetHashCode(), null, 0, lk_Call.LogicalCallContext, lk_Call);
            if (!mk_Members.TryGetValue(ls_Name, out lk_Member))
                return new ReturnMessage(new NotSupportedException(lk_Call.MethodName), lk_Call);
            try
            {
                // A member sets out and ref arguments in the argument array.
                object[] lk_Args = lk_Call.Args;
                object lk_Result = lk_Member(lk_Args);
                return new ReturnMessage(lk_Result, lk_Args, lk_Args.Length, lk_Call.LogicalCallContext, lk_Call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, lk_Call);
            }
        }
    }
}
