using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Dralevio.Longinus.Common.Contracts.Service;

namespace Dralevio.Longinus.Client.Service
{
	/// <summary>
	/// Registration of this machine with the remote-management server, through the remote client
	/// service (SrcService/General/IClientRegistration). Refusals are FaultException&lt;int&gt;: 104 wrong
	/// user name or password, 115 machine not registered, 117 insufficient rights, 201 the machine
	/// name exists (register again with force to replace it), 202 the name exists, 203 the name is
	/// in the waste bin.
	/// </summary>
	[ServiceContract]
	public interface IClientRegistration
	{
		[OperationContract]
		void GetRegistrationData(out bool registered, out string serverName, out int serverPort,
			out int webServicePort, out Guid machineGuid);

		[OperationContract, FaultContract(typeof(int))]
		void Register(string userName, string password, string serverName, int serverPort,
			string machineName, string street, string city, string postalCode, string state,
			string country, string mobileNumber, string clientVersion, ClientProductFeatures features,
			string notes, bool replaceIfNameExists);

		/// <summary>The same without the client's version.</summary>
		[OperationContract(Name = "RegisterWithoutVersion"), FaultContract(typeof(int))]
		void Register(string userName, string password, string serverName, int serverPort,
			string machineName, string street, string city, string postalCode, string state,
			string country, string mobileNumber, ClientProductFeatures features, string notes,
			bool replaceIfNameExists);

		[OperationContract, FaultContract(typeof(int))]
		void Unregister(string userName, string password);

		/// <summary>The dial-up connection the service uses and whether it dials it itself; false when none is set.</summary>
		[OperationContract]
		bool TryGetDialupInfoAndAutoDial(out k_DialupConnectionInfo connectionInfo, out bool autoDial);

		[OperationContract]
		void SetDialupInfoAndAutoDial(k_DialupConnectionInfo connectionInfo, bool autoDial);
	}

	[DataContract]
	public class k_DialupConnectionInfo
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string UserName { get; set; }
		[DataMember]
		public string Password { get; set; }
	}
}

namespace Dralevio.Longinus.Common.Contracts.Service
{
	/// <summary>
	/// The features a client registers with; Siteremote is the set of the remote-management
	/// plug-in.
	/// </summary>
	[Flags]
	public enum ClientProductFeatures : long
	{
		None = 0,
		k_ServiceMaintenance = 0x1,
		k_MonitoringView = 0x2,
		k_ScreenShot = 0x4,
		k_ViewAvTvEvents = 0x8,
		k_ViewLogFiles = 0x10,
		k_ControlCmosDevice = 0x20,
		k_ControlDialup = 0x40,
		k_RemoteConfigFiles = 0x80,
		k_RemoteShell = 0x100,
		k_ShowUserName = 0x200,
		k_ViewLogFileSizes = 0x400,
		Siteremote = k_ServiceMaintenance | k_MonitoringView | k_ScreenShot | k_ViewAvTvEvents
			| k_ViewLogFiles | k_ControlCmosDevice | k_ControlDialup | k_RemoteConfigFiles
			| k_RemoteShell | k_ShowUserName | k_ViewLogFileSizes,
	}
}
