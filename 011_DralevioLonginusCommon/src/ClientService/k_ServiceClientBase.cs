using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Dralevio.Longinus.Common.WcfHost;

namespace Dralevio.Longinus.Client.Service
{
	/// <summary>
	/// Where the remote client service is. The code names its services at
	/// net.pipe://localhost/SrcService/...; the app setting "SrcServiceAddress" may name another
	/// base address, e.g. net.tcp://127.0.0.1:8731/SrcService, and its scheme picks the binding
	/// (net.tcp: NetTcpBinding without security, else named pipes). A net.tcp service is hosted
	/// by a k_WcfHost that listens on one port per host, so the address of each service is asked
	/// from the host's own WcfHost service at the base address.
	/// </summary>
	public static class k_SrcServiceAddress
	{
		public const string SettingName = "SrcServiceAddress";
		public const string DefaultBase = "net.pipe://localhost/SrcService";

		public static string Base
		{
			get { return (ConfigurationManager.AppSettings[SettingName] ?? DefaultBase).TrimEnd('/'); }
		}

		public static Binding CreateBinding()
		{
			if (Base.StartsWith("net.tcp:", StringComparison.OrdinalIgnoreCase))
			{
				var lk_Binding = new NetTcpBinding(SecurityMode.None);
				lk_Binding.MaxReceivedMessageSize = 10485760L;
				return lk_Binding;
			}

			return new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
		}

		public static string Resolve(string as_Address)
		{
			return Resolve(new EndpointAddress(as_Address)).Uri.ToString();
		}

		/// <summary>The address of the code's service address under the configured base.</summary>
		public static EndpointAddress Resolve(EndpointAddress ak_Address)
		{
			string ls_Address = ak_Address.Uri.ToString();
			string ls_Base = Base;
			if (ls_Base == DefaultBase || !ls_Address.StartsWith(DefaultBase + "/", StringComparison.OrdinalIgnoreCase))
			{
				return ak_Address;
			}

			var lk_Address = new Uri(ls_Base + ls_Address.Substring(DefaultBase.Length));
			if (lk_Address.Scheme != "net.tcp")
			{
				return new EndpointAddress(lk_Address);
			}

			ChannelFactory<IWcfHostService> lk_Factory = null;
			try
			{
				lk_Factory = new ChannelFactory<IWcfHostService>(CreateBinding(), ls_Base + "/" + k_WcfHost.ms_InternalHostName);
				foreach (var lk_Info in lk_Factory.CreateChannel().GetServiceInfos(e_Binding.NetTcp))
				{
					var lk_Offered = new Uri(lk_Info.Address.Replace("<host>", lk_Address.Host));
					if (string.Equals(lk_Offered.AbsolutePath.TrimEnd('/'), lk_Address.AbsolutePath.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
					{
						return new EndpointAddress(lk_Offered);
					}
				}
			}
			catch (Exception e)
			{
				Trace.TraceError("Remote client service at {0} not found: {1}", ls_Base, e.Message);
			}
			finally
			{
				if (lk_Factory != null)
				{
					lk_Factory.CloseGracefully();
				}
			}

			return new EndpointAddress(lk_Address);
		}
	}

	/// <summary>
	/// A client of one service of the remote client service: reopens the channel when it has
	/// faulted or closed. The default address is SrcService/General/&lt;interface name&gt;; both
	/// the address and the binding follow the setting of <see cref="k_SrcServiceAddress"/>.
	/// </summary>
	public class k_ServiceClientBase<IFace> : IDisposable where IFace : class
	{
		protected static EndpointAddress DefaultEndpointAddress = new EndpointAddress(k_SrcServiceAddress.DefaultBase + "/General/" + typeof(IFace).Name);

		protected IFace face;
		EndpointAddress endpointAddress;
		protected ChannelFactory<IFace> channelFactory;

		public k_ServiceClientBase() : this(DefaultEndpointAddress)
		{
		}

		/// <summary>
		/// Failures while building or opening the factory are only traced; Face then tries to
		/// reopen on first use.
		/// </summary>
		public k_ServiceClientBase(EndpointAddress endpointAddress)
		{
			this.endpointAddress = endpointAddress;
			try
			{
				Open();
			}
			catch (Exception e)
			{
				Trace.TraceError(e.Message);
			}
		}

		protected virtual ChannelFactory<IFace> CreateChannelFactory(Binding binding, EndpointAddress address)
		{
			return new ChannelFactory<IFace>(binding, address);
		}

		public void Close()
		{
			try
			{
				// Close can throw after the channel faults; a communication error aborts it so its
				// resources are freed. Any other error is ignored.
				if (Channel != null && Channel.State != CommunicationState.Closed)
				{
					Channel.Close();
				}
			}
			catch (CommunicationException)
			{
				Channel.Abort();
			}
			catch
			{
			}
			face = null;
		}

		/// <summary>
		/// A faulted, closing or closed channel is recreated before it is returned. If recreation
		/// fails, the stale or null proxy is returned.
		/// </summary>
		public IFace Face
		{
			get
			{
				EnsureValid();
				return face;
			}
		}

		/// <summary>
		/// Each new channel asks for the service's address again (the service may have moved); a
		/// disposed client builds a new factory, so EnsureValid reconnects it.
		/// </summary>
		void Open()
		{
			Close();
			if (channelFactory == null || channelFactory.State == CommunicationState.Closed || channelFactory.State == CommunicationState.Faulted)
			{
				channelFactory = CreateChannelFactory(k_SrcServiceAddress.CreateBinding(), endpointAddress);
				PrepareChannelFactory();
			}
			face = channelFactory.CreateChannel(k_SrcServiceAddress.Resolve(endpointAddress));
		}

		IChannel Channel
		{
			get { return face as IChannel; }
		}

		CommunicationState State
		{
			get
			{
				// A missing proxy counts as faulted, so EnsureValid will try to open one.
				return face == null ? CommunicationState.Faulted : Channel.State;
			}
		}

		protected virtual void PrepareChannelFactory()
		{
		}

		protected bool IsValid
		{
			get
			{
				var state = State;
				return state != CommunicationState.Faulted && state != CommunicationState.Closed && state != CommunicationState.Closing;
			}
		}

		public bool EnsureValid()
		{
			if (IsValid)
				return true;
			try
			{
				Open();
				return true;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.Message);
				return false;
			}
		}

		public void Dispose()
		{
			try
			{
				Close();

				// Waits up to 5 seconds to close the factory. On failure the references are
				// dropped instead of aborting.
				channelFactory.Close(TimeSpan.FromSeconds(5));
			}
			catch
			{
				channelFactory = null;
				face = null;
			}
		}
	}
}
