/*
 * Builds and caches a WCF channel factory for one remote service whose contract type is known only
 * at runtime, and hands out channels (proxies) from it. CreateInstance reuses the cached factory
 * until it is missing, faulted, or built for a smaller message size than requested. It then
 * retires the old factory, builds a binding for the configured transport, and creates
 * ChannelFactory<Contract> by reflection. It also tunes the serializer and known types, applies
 * credentials, and caches the CreateChannel method. Dispose closes the current factory.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Threading;
using System.Xml;
using Dralevio.Longinus.Common.WcfHost;

namespace Dralevio.Longinus.Common.WcfClient
{
  public class k_Service : k_ServiceInfo, IService, IDisposable
  {
    public k_Service() 
    {
    }

    public k_Service(IServiceInfo ak_ServiceInfo, IUserNamePasswordSetter ak_UserNamePasswordResolver)
      : this(ak_ServiceInfo.Address, ak_ServiceInfo.Binding, ak_ServiceInfo.ContractTypeName,
      ak_ServiceInfo.TransferMode, ak_ServiceInfo.KnownTypes, ak_UserNamePasswordResolver) 
    {
    }

    /// <summary>
    /// Address, binding, contract type name, transfer mode and known types go to k_ServiceInfo. The
    /// credential setter is kept and applied to every factory built later; null means no
    /// credentials are set.
    /// </summary>
    public k_Service(string as_Address, e_Binding ae_Binding, string as_ContractTypeName,
      TransferMode ae_TransferMode, string[] ak_KnownTypes, IUserNamePasswordSetter ak_UserNamePasswordResolver) : 
      base(as_Address, ae_Binding, as_ContractTypeName, ae_TransferMode, ak_KnownTypes) 
    {
      mk_UserNamePasswordResolver = ak_UserNamePasswordResolver;
    }

    /// <summary>
    /// Runs on a thread-pool thread, queued by CreateInstance when a healthy factory is replaced.
    /// The wait keeps that factory open while channels already handed out from it may still be in
    /// use.
    /// </summary>
    private void DisposeFactory(object ak_Factory)
    {
      // give time for any references to handle exceptions!
      Thread.Sleep(180000); // wait 3min
      ChannelFactory lk_Factory = (ChannelFactory)ak_Factory;
      lk_Factory.CloseGracefully();
    }

    /// <summary>
    /// Raises every reader quota to the framework maximum so large or deeply nested messages are
    /// not rejected by quotas. Size limits are set separately in each binding case.
    /// </summary>
    private void SetXmlReaderQuotas(XmlDictionaryReaderQuotas ak_Quotas)
    {
      ak_Quotas.MaxArrayLength = XmlDictionaryReaderQuotas.Max.MaxArrayLength;
      ak_Quotas.MaxBytesPerRead = XmlDictionaryReaderQuotas.Max.MaxBytesPerRead;
      ak_Quotas.MaxDepth = XmlDictionaryReaderQuotas.Max.MaxDepth;
      ak_Quotas.MaxNameTableCharCount = XmlDictionaryReaderQuotas.Max.MaxNameTableCharCount;
      ak_Quotas.MaxStringContentLength = XmlDictionaryReaderQuotas.Max.MaxStringContentLength;
    }

    public object CreateInstance()
    {
      return CreateInstance(null);
    }

    /// <summary>
    /// A null size means no size requirement: the binding keeps its default limit, and an existing
    /// factory is never rebuilt for size. Example: a factory built with null records the default
    /// 65,536. A later call asking for 1,000,000 fails the comparison and rebuilds. Calls after
    /// that with null or 500,000 reuse the rebuilt factory.
    /// </summary>
    public object CreateInstance(long? al_MaxReceivedMessageSize)
    {
      // Rebuild only when there is no factory, it has faulted, or the caller needs more than the
      // current factory was built for. Otherwise skip straight to creating a channel.
      if (mk_ChannelFactory == null || 
        mk_ChannelFactory.State == CommunicationState.Faulted || 
        (al_MaxReceivedMessageSize.HasValue && ml_MaxReceivedMessageSize < al_MaxReceivedMessageSize.Value))
      {
        if (mk_ChannelFactory != null)
        {
          // A faulted factory is aborted at once. A healthy one is closed later on a pool thread,
          // so channels it already produced keep working for a while.
          if (mk_ChannelFactory.State == CommunicationState.Faulted)
          {
            mk_ChannelFactory.Abort();
          }
          else
          {
            ThreadPool.QueueUserWorkItem(DisposeFactory, mk_ChannelFactory);
          }

          mk_ChannelFactory = null;
        }

        Binding lk_Binding = null;
        IEndpointBehavior lk_WebBehavior = null;

        switch (Binding)
        {
          case e_Binding.WebHttp:
            // HTTPS transport with Basic authentication; the user name and password come from the
            // credential setter applied further down.
            WebHttpBinding lk_WebHttpBinding = new WebHttpBinding(WebHttpSecurityMode.Transport);
            lk_WebHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            SetXmlReaderQuotas(lk_WebHttpBinding.ReaderQuotas);
            lk_WebHttpBinding.TransferMode = this.TransferMode;
            if (al_MaxReceivedMessageSize != null)
            {
              lk_WebHttpBinding.MaxReceivedMessageSize = al_MaxReceivedMessageSize.Value;
              lk_WebHttpBinding.MaxBufferPoolSize = al_MaxReceivedMessageSize.Value;
              // MaxBufferSize is an int, so a larger request is clamped: 5,000,000,000 gives
              // Int32.MaxValue, while MaxReceivedMessageSize keeps the full value.
              lk_WebHttpBinding.MaxBufferSize = (int)Math.Min(al_MaxReceivedMessageSize.Value, Int32.MaxValue);
            }
            // Records the effective limit, which is the binding default when no size was given,
            // for the rebuild comparison on later calls.
            ml_MaxReceivedMessageSize = lk_WebHttpBinding.MaxReceivedMessageSize;
            lk_Binding = lk_WebHttpBinding;
            // JSON in both directions with wrapped requests; the behavior is added to the endpoint
            // only after the factory exists.
            lk_WebBehavior = new WebHttpBehavior()
            {
              DefaultOutgoingRequestFormat = WebMessageFormat.Json,
              DefaultOutgoingResponseFormat = WebMessageFormat.Json,
              DefaultBodyStyle = WebMessageBodyStyle.WrappedRequest
            };
            break;
          case e_Binding.NamedPipe:
            // Named pipes use a custom binding of binary encoding over the pipe transport, with
            // the same quota and size settings as the other cases.
            BinaryMessageEncodingBindingElement lk_BinaryEncoding = new BinaryMessageEncodingBindingElement();
            SetXmlReaderQuotas(lk_BinaryEncoding.ReaderQuotas);
            NamedPipeTransportBindingElement lk_NetNamedPipeTransport = new NamedPipeTransportBindingElement();
            lk_NetNamedPipeTransport.TransferMode = this.TransferMode;
            if (al_MaxReceivedMessageSize != null)
            {
              lk_NetNamedPipeTransport.MaxReceivedMessageSize = al_MaxReceivedMessageSize.Value;
              lk_NetNamedPipeTransport.MaxBufferPoolSize = al_MaxReceivedMessageSize.Value;
              lk_NetNamedPipeTransport.MaxBufferSize = (int)Math.Min(al_MaxReceivedMessageSize.Value, Int32.MaxValue);
            }
            ml_MaxReceivedMessageSize = lk_NetNamedPipeTransport.MaxReceivedMessageSize;
            lk_Binding = new CustomBinding(lk_BinaryEncoding, lk_NetNamedPipeTransport);
            break;
          case e_Binding.NetTcp:
            NetTcpBinding lk_NetTcpBinding = new NetTcpBinding(SecurityMode.None);
            SetXmlReaderQuotas(lk_NetTcpBinding.ReaderQuotas);
            lk_NetTcpBinding.TransferMode = this.TransferMode;
            if (al_MaxReceivedMessageSize != null)
            {
              lk_NetTcpBinding.MaxReceivedMessageSize = al_MaxReceivedMessageSize.Value;
              lk_NetTcpBinding.MaxBufferPoolSize = al_MaxReceivedMessageSize.Value;
              lk_NetTcpBinding.MaxBufferSize = (int)Math.Min(al_MaxReceivedMessageSize.Value, Int32.MaxValue);
            }
            ml_MaxReceivedMessageSize = lk_NetTcpBinding.MaxReceivedMessageSize;
            lk_Binding = lk_NetTcpBinding;
            break;
          default:
            // Any other binding value yields null and no factory; the old factory has already been
            // dropped above.
            return null;
        }

        // The closed ChannelFactory<T> type is built from the runtime contract type and
        // instantiated through reflection with the binding and address.
        mk_ChannelFactoryType = typeof(ChannelFactory<>).MakeGenericType(new Type[] { base.ContractType });
        mk_ChannelFactory = (ChannelFactory)Activator.CreateInstance(mk_ChannelFactoryType, new object[] { lk_Binding, base.Address });

        // The parameterless CreateChannel is cached and invoked for every channel handed out,
        // including calls that reuse the factory.
        mk_ChannelFactoryGetChannel = mk_ChannelFactoryType.GetMethod("CreateChannel", new Type[] { });

        if (lk_WebBehavior != null)
          mk_ChannelFactory.Endpoint.Behaviors.Add(lk_WebBehavior);

        // Each operation gets a larger object-graph limit and every configured known type.
        // Type.GetType with throwOnError set makes an unresolvable type name throw here, before
        // any channel is created.
        foreach (OperationDescription operationDescription in mk_ChannelFactory.Endpoint.Contract.Operations)
        {
          DataContractSerializerOperationBehavior lk_Serializer = operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
          // Mono's contracts carry no serializer behaviour; its own limit stays then.
          if (lk_Serializer != null) lk_Serializer.MaxItemsInObjectGraph = 1000000;
          foreach (string s_KnownType in KnownTypes)
            operationDescription.KnownTypes.Add(Type.GetType(s_KnownType, true));
        }

        // Credentials are applied after the endpoint behaviors and before the first CreateChannel
        // opens the factory; an opened factory's credentials can no longer be changed.
        if (mk_UserNamePasswordResolver != null)
          mk_UserNamePasswordResolver.Set(mk_ChannelFactory.Credentials.UserName);
      }

      return mk_ChannelFactoryGetChannel.Invoke(mk_ChannelFactory, null);
    }

    /// <summary>
    /// Like CreateInstance, but also subscribes the handler to the new channel's Faulted event; WCF
    /// proxies implement IChannel, which the cast relies on.
    /// </summary>
    public object CreateInstance(long? al_MaxReceivedMessageSize, EventHandler ak_ChannelFaultedHandler)
    {
      object lk_Instance = CreateInstance(al_MaxReceivedMessageSize);
      ((IChannel)lk_Instance).Faulted += ak_ChannelFaultedHandler;
      return lk_Instance;
    }

    /// <summary>
    /// Closes the cached factory and drops the reflection data; does nothing if no factory was ever
    /// built.
    /// </summary>
    public void Dispose()
    {
      if (mk_ChannelFactory == null) return;
      mk_ChannelFactory.CloseGracefully();
      mk_ChannelFactoryType = null;
      mk_ChannelFactoryGetChannel = null;
    }

    /// <summary>
    /// Once a factory exists, appends its state, e.g. " (Opened)" or " (Faulted)".
    /// </summary>
    public override string ToString()
    {
      string ls_String = base.ToString();
      if (mk_ChannelFactory == null) return ls_String;
      return ls_String + " (" + mk_ChannelFactory.State + ")";
    }

    /// <summary>
    /// Closed generic ChannelFactory type for the contract, set together with the factory.
    /// </summary>
    private Type mk_ChannelFactoryType;
    private ChannelFactory mk_ChannelFactory;
    private MethodInfo mk_ChannelFactoryGetChannel;
    /// <summary>
    /// Receive limit the current factory was built with, compared against each request to decide on
    /// a rebuild.
    /// </summary>
    private long ml_MaxReceivedMessageSize;
    private IUserNamePasswordSetter mk_UserNamePasswordResolver;
  }
}
