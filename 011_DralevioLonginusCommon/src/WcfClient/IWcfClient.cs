using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using Dralevio.Longinus.Common.WcfHost;

namespace Dralevio.Longinus.Common.WcfClient
{
  public interface IWcfClient : IDisposable
  {
    IServiceSession<InterfaceT> CreateSession<InterfaceT>(long? al_MaxReceivedMessageSize) where InterfaceT : class;
    IServiceSession<InterfaceT> CreateSession<InterfaceT>(long? al_MaxReceivedMessageSize, bool ab_ThrowException) where InterfaceT : class;
    IService[] Services { get; }
    Exception LastException { get; }
    void RefreshServiceList();
  }

  /// <summary>
  /// A channel to a service, S, closed when the session is disposed.
  /// </summary>
  public interface IServiceSession<InterfaceT> : IDisposable where InterfaceT : class
  {
    InterfaceT S { get; }
  }

  public class k_WcfSession<InterfaceT> : IServiceSession<InterfaceT> where InterfaceT : class
  {
    private ChannelFactory<InterfaceT> mk_Factory;

    public k_WcfSession(InterfaceT ak_Channel)
    {
      S = ak_Channel;
    }

    /// <summary>
    /// Opens a channel of its own to the address; calls on it time out after ar_Timeout.
    /// </summary>
    public k_WcfSession(Binding ak_Binding, string as_Address, TimeSpan ar_Timeout)
    {
      ak_Binding.OpenTimeout = ak_Binding.SendTimeout = ak_Binding.ReceiveTimeout = ar_Timeout;
      mk_Factory = new ChannelFactory<InterfaceT>(ak_Binding, as_Address);
      S = mk_Factory.CreateChannel();
    }

    public InterfaceT S { get; private set; }

    public void Dispose()
    {
      ICommunicationObject lk_Channel = S as ICommunicationObject;
      if (lk_Channel != null) lk_Channel.CloseGracefully();
      if (mk_Factory != null) mk_Factory.CloseGracefully();
      mk_Factory = null;
    }
  }

  /// <summary>
  /// Sets the user name and password that a client sends.
  /// </summary>
  public interface IUserNamePasswordSetter
  {
    void Set(UserNamePasswordClientCredential ak_Credential);
  }

  public class k_WcfServiceNotFoundException : k_WcfClientException
  {
    public k_WcfServiceNotFoundException(Type ak_ContractType)
      : base("No service found for contract '" + ak_ContractType.FullName + "'.")
    {
      ContractType = ak_ContractType;
    }

    public Type ContractType { get; private set; }
  }
}
