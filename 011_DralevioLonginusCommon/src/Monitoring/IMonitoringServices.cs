using System.Collections.Generic;
using System.ServiceModel;
using Dralevio.Common;

namespace Dralevio.Longinus.Client.Monitoring.HeatMap
{
	/// <summary>Clicks on tracked web pages and their screenshots (SrcService/HeatMap).</summary>
	[ServiceContract]
	public interface IHeatMapService
	{
		[OperationContract]
		void Initialize(string[] urls, int screenWidth, int screenHeight);

		[OperationContract]
		void MakeScreenshot(string url);

		[OperationContract]
		void AddHitPoint(string url, int x, int y);
	}
}

namespace Dralevio.Longinus.Client.Monitoring.Blackboard
{
	/// <summary>
	/// The blackboard the server and the client share (SrcService/Blackboard): expiring values by
	/// key; search patterns end with '*'.
	/// </summary>
	[ServiceContract]
	public interface IBlackboardService
	{
		[OperationContract]
		bool TryGetItem(string key, out r_Expirable item);

		[OperationContract]
		KeyValuePair<string, r_Expirable>[] FindAllItems(string keySearchPattern);

		[OperationContract]
		bool ContainsKey(string key);

		[OperationContract]
		void SetItem(string key, r_Expirable item);

		[OperationContract]
		int RemoveAllItems(string keySearchPattern);
	}

	/// <summary>
	/// Listeners of blackboard keys (SrcService/BlackboardSubscription): the service calls the
	/// subscriber back when a subscribed key's item changes.
	/// </summary>
	[ServiceContract(CallbackContract = typeof(IBlackboardSubscriptionCallback))]
	public interface IBlackboardSubscriptionService
	{
		[OperationContract]
		void Subscribe(string key);

		[OperationContract]
		void Unsubscribe(string key);
	}

	public interface IBlackboardSubscriptionCallback
	{
		/// <summary>A removed item comes with a null Value.</summary>
		[OperationContract(IsOneWay = true)]
		void ItemChanged(string key, r_Expirable item);
	}
}
