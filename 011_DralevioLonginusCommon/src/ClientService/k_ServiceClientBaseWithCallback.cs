using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Dralevio.Common;
using Dralevio.Longinus.Client.Monitoring.Blackboard;

namespace Dralevio.Longinus.Client.Service
{
	/// <summary>
	/// A client of the blackboard subscription service that calls a script's function (an
	/// IDispatch object, called through its default member) with the key and the new value as a
	/// string whenever a subscribed key changes.
	/// </summary>
	public class k_ServiceClientBaseWithCallback : k_ServiceClientBase<IBlackboardSubscriptionService>
	{
		readonly k_Callback mk_Callback = new k_Callback();

		public k_ServiceClientBaseWithCallback(EndpointAddress ak_Address) : base(ak_Address)
		{
		}

		protected override ChannelFactory<IBlackboardSubscriptionService> CreateChannelFactory(Binding ak_Binding, EndpointAddress ak_Address)
		{
			return new DuplexChannelFactory<IBlackboardSubscriptionService>(new InstanceContext(mk_Callback), ak_Binding, ak_Address);
		}

		public void SubscribeCallback(object ak_Method, string as_Key)
		{
			lock (mk_Callback.Methods)
				mk_Callback.Methods[as_Key] = ak_Method;
			Face.Subscribe(as_Key);
		}

		public void UnsubscribeCallback(string as_Key)
		{
			lock (mk_Callback.Methods)
				mk_Callback.Methods.Remove(as_Key);
			Face.Unsubscribe(as_Key);
		}

		[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
		class k_Callback : IBlackboardSubscriptionCallback
		{
			public readonly Dictionary<string, object> Methods = new Dictionary<string, object>();

			public void ItemChanged(string as_Key, r_Expirable ar_Item)
			{
				object lk_Method;
				lock (Methods)
					if (!Methods.TryGetValue(as_Key, out lk_Method))
						return;
				lk_Method.GetType().InvokeMember(string.Empty, BindingFlags.InvokeMethod, null, lk_Method,
					new object[] { as_Key, ar_Item.Value == null ? null : ar_Item.Value.ToString() });
			}
		}
	}
}
