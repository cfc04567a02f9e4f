/*
 * Discovers services published by a remote host through its IWcfHostService endpoint and opens
 * sessions to them. The constructor builds a fixed binding and channel factory for the host's
 * discovery address and loads the service list at once. TryRefreshServicesInternal reloads that
 * list at most once per refresh interval unless forced, turning each reported service into a
 * k_Service. CreateSession picks the k_Service whose contract matches the requested interface and
 * wraps a new channel in a k_WcfSession. Failures are stored in LastException and raised through
 * the events; communication errors also move the next refresh to the shorter error interval. The
 * host channel factory doubles as the lock for the service list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Dralevio.Longinus.Common.WcfHost;

namespace Dralevio.Longinus.Common.WcfClient
{
  public class k_WcfClient : IWcfClient
  {
    public k_WcfClient(e_Binding ae_Binding, string as_ComputerAddress, string as_HostBaseAddress,
      TimeSpan ar_RefreshTime, TimeSpan ar_ErrorRefreshTime) :
      this(ae_Binding, as_ComputerAddress, as_HostBaseAddress, ar_RefreshTime, ar_ErrorRefreshTime, null)
    {
    }

    /// <summary>
    /// Refresh intervals are stored as whole milliseconds in an int, compared against
    /// Environment.TickCount; 20 minutes becomes 1,200,000. The constructor does not throw when the
    /// host is unreachable: the forced initial refresh catches the error and leaves it in
    /// LastException.
    /// </summary>
    public k_WcfClient(e_Binding ae_Binding, string as_ComputerAddress, string as_HostBaseAddress,
      TimeSpan ar_RefreshTime, TimeSpan ar_ErrorRefreshTime, IUserNamePasswordSetter ak_UserNamePasswordSetter)
    {
      if (as_HostBaseAddress == null) throw new ArgumentNullException("as_HostBaseName");

      me_Binding = ae_Binding;
      mi_RefreshTicks = (int)ar_RefreshTime.TotalMilliseconds;
      mi_ErrorRefreshTicks = (int)ar_ErrorRefreshTime.TotalMilliseconds;
      ms_ComputerAddress = as_ComputerAddress;
      IEndpointBehavior lk_WebBehavior = null;

      switch (me_Binding)
      {
        case e_Binding.WebHttp:
          WebHttpBinding lk_WebHttpBinding = new WebHttpBinding(WebHttpSecurityMode.Transport);
          lk_WebHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
          // 0x10000000 bytes is 256 MiB, the receive limit for discovery calls; each service's own
          // channels use the limits set in k_Service.
          lk_WebHttpBinding.MaxReceivedMessageSize = 0x10000000;
          mk_Binding = lk_WebHttpBinding;
          lk_WebBehavior = new WebHttpBehavior()
          {
            DefaultOutgoingRequestFormat = WebMessageFormat.Json,
            DefaultOutgoingResponseFormat = WebMessageFormat.Json,
            DefaultBodyStyle = WebMessageBodyStyle.WrappedRequest
          };
          break;
        case e_Binding.NamedPipe:
          NetNamedPipeBinding lk_NetNamedPipeBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
          lk_NetNamedPipeBinding.MaxReceivedMessageSize = 0x10000000;
          mk_Binding = lk_NetNamedPipeBinding;
          break;
        case e_Binding.NetTcp:
          NetTcpBinding lk_NetTcpBinding = new NetTcpBinding(SecurityMode.None);
          lk_NetTcpBinding.MaxReceivedMessageSize = 0x10000000;
          mk_Binding = lk_NetTcpBinding;
          break;
        default:
          throw new ArgumentException("Binding \"" + ae_Binding + "\" is not supported.", "ae_Binding");
      }

      string ls_WcfServiceUri = string.Format
        ("{0}://{1}/{2}/{3}", mk_Binding.Scheme, as_ComputerAddress, as_HostBaseAddress, "WcfHost");

      mk_ChannelFactory = new ChannelFactory<IWcfHostService>(mk_Binding, ls_WcfServiceUri);

      if (lk_WebBehavior != null) mk_ChannelFactory.Endpoint.Behaviors.Add(lk_WebBehavior);
      if (ak_UserNamePasswordSetter != null)
        ak_UserNamePasswordSetter.Set(mk_ChannelFactory.Credentials.UserName);
      // The same setter is passed to every discovered k_Service, which applies it to its own
      // factory.
      mk_UserNamePasswordSetter = ak_UserNamePasswordSetter;

      TryRefreshServicesInternal(true);
    }

    public event Action<IChannel> OnChannelFailedToConnect;
    public event Action<IChannel> OnChannelReceivedException;
    public event Action<IChannel> OnServiceListRefreshed;

    public IServiceSession<InterfaceT> CreateSession<InterfaceT>(long? al_MaxReceivedMessageSize) where InterfaceT : class
    {
      return CreateSession<InterfaceT>(al_MaxReceivedMessageSize, true);
    }

    /// <summary>
    /// First tries the cached list. If nothing matches and the last refresh did not fail, it forces
    /// one refresh and tries again, so a service registered on the host since the last refresh is
    /// still found. With ab_ThrowException false, every failure yields null.
    /// </summary>
    public IServiceSession<InterfaceT> CreateSession<InterfaceT>(long? al_MaxReceivedMessageSize, bool ab_ThrowException) where InterfaceT : class
    {
      try
      {
        IServiceSession<InterfaceT> k_Session = CreateSessionInternal<InterfaceT>(al_MaxReceivedMessageSize, false);

        if (k_Session == null && LastException == null)
          k_Session = CreateSessionInternal<InterfaceT>(al_MaxReceivedMessageSize, true);

        if (k_Session != null) return k_Session;
      }
      catch (CommunicationException lk_Ex)
      {
        HandleCommunicationException(null, lk_Ex);
        if (ab_ThrowException) throw new k_WcfClientException("Communication exception creating session: " + lk_Ex.Message, lk_Ex);
      }
      catch (Exception lk_Ex)
      {
        HandleWcfHostException(null, lk_Ex);
        if (ab_ThrowException) throw new k_WcfClientException("Exception creating session: " + lk_Ex.Message, lk_Ex);
      }

      // No session was found: a stored refresh error is rethrown wrapped; otherwise the contract
      // is reported as not found.
      if (ab_ThrowException) 
      {
        if (LastException != null)
          throw new k_WcfClientException("Exception creating session: " + LastException.Message, LastException);
        else
          throw new k_WcfServiceNotFoundException(typeof(InterfaceT));
      }
      return null;
    }

    public IService[] Services
    {
      get
      {
        // The list lock is held across the timed refresh and the copy, so callers get a snapshot
        // that a concurrent refresh cannot replace midway.
        lock (mk_ChannelFactory)
        {
          TryRefreshServicesInternal(false);
          return mk_Services.ToArray();
        }
      }
    }

    public Exception LastException { get; private set; }

    public void RefreshServiceList()
    {
      // A forced refresh. On failure it rethrows the stored exception itself rather than a
      // wrapper.
      if (!TryRefreshServicesInternal(true) && LastException != null) throw LastException;
    }

    public void Dispose()
    {
      DisposeServiceList();
      if (mk_ChannelFactory != null) mk_ChannelFactory.CloseGracefully();
      mk_ChannelFactory = null;
    }

    /// <summary>
    /// Reports a non-communication failure to OnChannelReceivedException and stores it. Unlike
    /// communication errors, it leaves the refresh schedule unchanged.
    /// </summary>
    private void HandleWcfHostException(IChannel ak_Channel, Exception ak_Ex)
    {
      string ls_Message = "Unable to retrieve data from IWcfHostService";
      if (ak_Ex != null) ls_Message += ": " + ak_Ex.ToString();
      else ls_Message += ", stack: " + new StackFrame(true);
      if (OnChannelReceivedException != null) OnChannelReceivedException(ak_Channel);
      LastException = ak_Ex;
    }

    private void HandleServiceListRefreshed(IChannel ak_Channel)
    {
      if (OnServiceListRefreshed != null) OnServiceListRefreshed(ak_Channel);
      // A successful refresh clears the error that would otherwise make CreateSession skip its
      // forced retry.
      LastException = null;
    }

    private void HandleCommunicationException(IChannel ak_Channel, CommunicationException ak_Ex)
    {
      if (OnChannelFailedToConnect != null) OnChannelFailedToConnect(ak_Channel);
      LastException = ak_Ex;
      // Sets the next timed refresh one error interval from now, e.g. 20 seconds instead of 20
      // minutes with the component defaults.
      mi_NextRefreshTicks = Environment.TickCount + mi_ErrorRefreshTicks;
    }

    /// <summary>
    /// Called when a session channel faults: reports it and aborts the channel. It then probes the
    /// host with a throwaway channel, so an unreachable host is recorded and the next refresh comes
    /// after the error interval. Other probe errors are ignored.
    /// </summary>
    private void ChannelFaultedHandler(object ak_Sender, EventArgs ak_EventArgs)
    {
      IChannel lk_Channel = (IChannel)ak_Sender;
      
      try
      {
        if (OnChannelReceivedException != null) OnChannelReceivedException(lk_Channel);
        if (lk_Channel != null) lk_Channel.Abort();
      }
      catch { }

      // A faulted discovery channel is only aborted, with no probe.
      if (lk_Channel is IWcfHostService) return;

      lk_Channel = null;

      try
      {
        lk_Channel = (IChannel)mk_ChannelFactory.CreateChannel();
        ((IWcfHostService)lk_Channel).HasServiceInfos();
      }
      catch (CommunicationException lk_Ex)
      {
        HandleCommunicationException(lk_Channel, lk_Ex);
      }
      catch { }
      finally
      {
        if (lk_Channel != null) lk_Channel.CloseGracefully();
      }
    }

    /// <summary>
    /// Returns true when the refresh is skipped as not yet due or succeeds, and false when it
    /// fails. The next refresh is scheduled one interval ahead before the host is contacted, so a
    /// refresh that fails with a non-communication error is also not retried until then.
    /// </summary>
    private bool TryRefreshServicesInternal(bool ab_Force)
    {
      int li_CurrentTicks = Environment.TickCount;

      // Tick arithmetic can wrap: with TickCount at 2,147,000,000 and a 1,200,000 interval, the
      // deadline wraps to -2,146,767,296. The second test keeps treating that deadline as in the
      // future until TickCount itself turns negative.
      if (!ab_Force)
        if (li_CurrentTicks < mi_NextRefreshTicks ||
          (mi_NextRefreshTicks < 0 && li_CurrentTicks > 0)) return true;

      mi_NextRefreshTicks = li_CurrentTicks + mi_RefreshTicks;

      IChannel lk_Channel = null;

      lock (mk_ChannelFactory)
      {
        try
        {
          // The old list is disposed and replaced with an empty one before the host is contacted,
          // so after a failed refresh no services are listed until a later refresh succeeds.
          DisposeServiceList();
          mk_Services = new List<IService>();
          lk_Channel = (IChannel)mk_ChannelFactory.CreateChannel();

          IServiceInfo[] lk_ServiceInfos = ((IWcfHostService)lk_Channel).GetServiceInfos(me_Binding);

          foreach (IServiceInfo lk_ServiceInfo in lk_ServiceInfos)
          {
            string ls_LocalServiceAddress = lk_ServiceInfo.Address;
            // The host reports addresses with a "<host>" placeholder; substituting the client's
            // computer address makes them reachable from here.
            // net.tcp addresses carry their own port, so only the host name is put in.
            ls_LocalServiceAddress = ls_LocalServiceAddress.Replace("<host>",
              lk_ServiceInfo.Binding == e_Binding.NetTcp ? ms_ComputerAddress.Split(':')[0] : ms_ComputerAddress);

            mk_Services.Add(new k_Service(ls_LocalServiceAddress, lk_ServiceInfo.Binding, lk_ServiceInfo.ContractTypeName,
              lk_ServiceInfo.TransferMode, lk_ServiceInfo.KnownTypes, mk_UserNamePasswordSetter));
          }

          HandleServiceListRefreshed(lk_Channel);
          return true;
        }
        catch (CommunicationException lk_Ex)
        {
          HandleCommunicationException(lk_Channel, lk_Ex);
          return false;
        }
        catch (Exception lk_Ex)
        {
          HandleWcfHostException(lk_Channel, lk_Ex);
          return false;
        }
        finally
        {
          if (lk_Channel != null) lk_Channel.CloseGracefully();
        }
      }
    }

    private void DisposeServiceList()
    {
      List<IService> lk_ServiceList = mk_Services;
      mk_Services = null;
      if (lk_ServiceList == null) return;
      // Each entry is cast to IDisposable. Detaching the list first means a repeated call finds
      // null and disposes nothing a second time.
      foreach (IDisposable lk_Service in lk_ServiceList) lk_Service.Dispose();
    }

    /// <summary>
    /// Lookup uses exact contract type equality and the first match wins. The channel is created
    /// with ChannelFaultedHandler subscribed to its Faulted event.
    /// </summary>
    private IServiceSession<InterfaceT> CreateSessionInternal<InterfaceT>(long? al_MaxReceivedMessageSize, bool ab_ForceRefresh) where InterfaceT : class
    {
      lock (mk_ChannelFactory)
      {
        TryRefreshServicesInternal(ab_ForceRefresh);

        foreach (k_Service service in mk_Services)
        {
          if (service.ContractType == typeof(InterfaceT))
            return new k_WcfSession<InterfaceT>((InterfaceT)service.CreateInstance(al_MaxReceivedMessageSize, ChannelFaultedHandler));
        }
      }

      return null;
    }

    private e_Binding me_Binding;
    private int mi_RefreshTicks;
    private int mi_ErrorRefreshTicks;
    private string ms_ComputerAddress;
    private Binding mk_Binding;
    private ChannelFactory<IWcfHostService> mk_ChannelFactory;
    private List<IService> mk_Services;
    private IUserNamePasswordSetter mk_UserNamePasswordSetter;
    /// <summary>
    /// TickCount value at which the next unforced refresh is due; starts at 0 and is advanced by
    /// each refresh attempt and each communication error.
    /// </summary>
    private int mi_NextRefreshTicks;
  }
}
