namespace Dralevio.Longinus.Common.Networking
{
	using System.Collections.Generic;
	using Mono.Nat;

	public enum e_Protocol
	{
		Tcp,
		Udp
	}

	/// <summary>
	/// Firewall exceptions that let a program receive inbound traffic.
	/// </summary>
	public interface IFirewallHelper
	{
		bool ExceptionsNotAllowed { get; }
		bool FirewallEnabled { get; }
		void AddException(string as_ApplicationName, string as_ProcessImageFileName);
		bool HasException(string as_ApplicationName);
		void RemoveException(string as_ApplicationName);
	}

	/// <summary>
	/// Port mappings kept on the NAT devices (UPnP gateways) of the network.
	/// </summary>
	public interface INatHelper
	{
		bool AddMapping(Mapping ak_Mapping);
		IEnumerable<Mapping> Mappings { get; }
		bool RemoveMapping(int ai_PrivatePort);
	}

	public interface IPortHelper
	{
		int FindPort(e_Protocol ae_Protocol);
		int FindPort(e_Protocol ae_Protocol, int ai_PortMin, int ai_PortMax);
	}
}
