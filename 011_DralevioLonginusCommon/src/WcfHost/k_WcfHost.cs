/*
 * Runs a set of named WCF service hosts under one base name and rebuilds a host whenever its set
 * of services changes. Hosts are registered first, from a ready instance or from a type with
 * constructor arguments, and each gets the next net.tcp port offset. AddService and RemoveService
 * then close that host, edit its service table and call BuildAndOpenHost, which creates a new
 * ServiceHost with named pipe, net.tcp and JSON webHttp endpoints for each service. Construction
 * registers the internal "WcfHost" host serving IWcfHostService, which reports the live endpoints
 * through Services. Work on the host table happens under a lock on mk_HostInfos.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;

namespace Dralevio.Longinus.Common.WcfHost {
  public class k_WcfHost : IWcfHost, IDisposable {
    /// <summary>
    /// Name of the internal host; Initialize registers it first, so it gets net.tcp port offset 0.
    /// </summary>
    public const string ms_InternalHostName = "WcfHost";

    private k_WcfHostArguments mk_Arguments;
    private IWcfHostService mk_WcfHostService;
    /// <summary>
    /// Keyed by "HostBaseName/name"; also the lock taken by every public member except HasServices.
    /// </summary>
    private IDictionary<string, k_HostInfo> mk_HostInfos;
    /// <summary>
    /// Next port offset. It is only ever incremented, so the offsets of removed hosts are not
    /// reused.
    /// </summary>
    private int mi_HostCount;

    /// <summary>
    /// Arguments built from a base name alone set no binding, so Initialize falls back to named
    /// pipes.
    /// </summary>
    public k_WcfHost(string as_HostBaseName) {
      if(String.IsNullOrEmpty(as_HostBaseName)) {
        throw new ArgumentException(@"Argument ""as_HostBaseName"" is null or empty.");
      }

      var lk_Arguments = new k_WcfHostArguments();
      lk_Arguments.HostBaseName = as_HostBaseName;

      Initialize(lk_Arguments);
    }

    public k_WcfHost(k_WcfHostArguments ak_Arguments) {
      Initialize(ak_Arguments);
    }

    private void Initialize(k_WcfHostArguments ak_Arguments) {
      if(String.IsNullOrEmpty(ak_Arguments.HostBaseName)) {
        throw new ArgumentException(@"Argument ""HostBaseName"" is null or empty.");
      }

      mk_Arguments = ak_Arguments;

      // With no binding configured, named pipes are turned on by giving NetNamedPipeBinding an
      // empty string. DefaultBindings tests only for null, so "" counts as enabled.
      if(mk_Arguments.HttpBinding == null && mk_Arguments.NetTcpBinding == null &&
        mk_Arguments.NetNamedPipeBinding == null) {
        mk_Arguments.NetNamedPipeBinding = "";
      }

      // The table must exist before AddHost below, and the internal service keeps this instance so
      // it can list services later.
      mk_HostInfos = new Dictionary<string, k_HostInfo>();
      mk_WcfHostService = new k_WcfHostService(this);

      AddHost(mk_WcfHostService, ms_InternalHostName);

      // Advertise is false, so GetServiceInfos never returns the internal service itself.
      AddService(ms_InternalHostName, "IWcfHostService",
        new k_ServiceConfig { 
          InterfaceType = typeof(IWcfHostService),
          Advertise = false
        });
    }

    private e_Binding DefaultBindings {
      get {
        // Each configured binding argument adds its flag. For example, HttpBinding and
        // NetTcpBinding set with no pipe setting give Http | NetTcp.
        e_Binding le_Binding = 0;

        if(mk_Arguments.HttpBinding != null) {
          le_Binding |= e_Binding.Http;
        }

        if(mk_Arguments.NetNamedPipeBinding != null) {
          le_Binding |= e_Binding.NetPipe;
        }

        if(mk_Arguments.NetTcpBinding != null) {
          le_Binding |= e_Binding.NetTcp;
        }

        return le_Binding;
      }
    }

    /// <summary>
    /// Expects the host's previous ServiceHost to be closed already. A host with no services is
    /// left without a ServiceHost. Otherwise every service gets one endpoint per active binding,
    /// and the new host is opened.
    /// </summary>
    private static void BuildAndOpenHost(
      string as_HostBaseName, string as_HostName, k_HostInfo ak_ServiceHost,
      e_Binding ae_DefaultBindings, k_WcfHostArguments ak_Arguments) {

      if(ak_ServiceHost.EndpointInfos.Count < 1) {
        return;
      }

      // With a Type, WCF creates service objects itself. Otherwise the stored object is used as a
      // singleton, which WCF accepts only for services in single instance mode, as
      // k_WcfHostService is.
      if(ak_ServiceHost.Type != null) {
        ak_ServiceHost.ServiceHost = new ServiceHost(ak_ServiceHost.Type);
      } else {
        ak_ServiceHost.ServiceHost = new ServiceHost(ak_ServiceHost.Instance);
      }

      k_CustomX509CertificateValidator lk_CustomCertificateValidator = null;

      // A configured user-name validator switches both user-name and client-certificate checks to
      // custom. The composite certificate validator starts empty, and HTTP services add their
      // validators below. Without a user-name validator, lk_CustomCertificateValidator stays null
      // and HTTP endpoints use Basic credentials.
      if(ak_Arguments.UserNamePasswordValidatorType != null) {
        var lk_UserNameAuthentication = ak_ServiceHost.ServiceHost.Credentials.UserNameAuthentication;

        lk_UserNameAuthentication.CustomUserNamePasswordValidator =
          (UserNamePasswordValidator)Activator.CreateInstance(
            ak_Arguments.UserNamePasswordValidatorType);

        lk_UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;

        ak_ServiceHost.ServiceHost.Credentials.ClientCertificate.Authentication.CertificateValidationMode =
          X509CertificateValidationMode.Custom;

        lk_CustomCertificateValidator = new k_CustomX509CertificateValidator();

        ak_ServiceHost.ServiceHost.Credentials.ClientCertificate.Authentication.
          CustomCertificateValidator = lk_CustomCertificateValidator;

      }

      foreach(var lk_Info in ak_ServiceHost.EndpointInfos) {
        ServiceEndpoint lk_Endpoint = null;
        var lk_ServiceConfig = lk_Info.Value.ServiceConfig;
        // Host-wide bindings minus the service's disabled ones; for example, Http | NetTcp with
        // NetTcp disabled leaves Http.
        var le_Binding = ae_DefaultBindings & ~lk_ServiceConfig.DisabledBindings;

        // 10485760 bytes (10 MiB) caps message size and buffer pool. MaxBufferSize gets the same
        // value, since the clamp to int range leaves it unchanged.
        long li_MaxMsgLength = 10485760L;

        if((le_Binding & e_Binding.NetPipe) == e_Binding.NetPipe) {
          var lk_BEBE = new BinaryMessageEncodingBindingElement();
          var lk_NTBE = new NamedPipeTransportBindingElement();

          lk_NTBE.TransferMode = lk_ServiceConfig.TransferMode;

          var lk_CustomBinding = new CustomBinding(lk_BEBE, lk_NTBE);

          SetXmlReaderQuotas(lk_BEBE.ReaderQuotas);

          lk_NTBE.MaxReceivedMessageSize = li_MaxMsgLength;
          lk_NTBE.MaxBufferPoolSize = li_MaxMsgLength;
          lk_NTBE.MaxBufferSize = (int)Math.Min(li_MaxMsgLength, int.MaxValue);

          string lk_LocalPath = lk_CustomBinding.Scheme + "://localhost/" +
            as_HostBaseName + "/" + as_HostName;

          if(lk_ServiceConfig.UseNameInPath) {
            lk_LocalPath += "/" + lk_Info.Key;
          }

          lk_Endpoint = ak_ServiceHost.ServiceHost.AddServiceEndpoint(
            lk_ServiceConfig.InterfaceType, lk_CustomBinding, lk_LocalPath);

          lk_Info.Value.ServiceEndpoints.Add(lk_Endpoint);
        }

        if((le_Binding & e_Binding.NetTcp) != 0) {
          var lk_NetTcpBinding = new NetTcpBinding(SecurityMode.None);
          lk_NetTcpBinding.TransferMode = lk_ServiceConfig.TransferMode;
          SetXmlReaderQuotas(lk_NetTcpBinding.ReaderQuotas);
          lk_NetTcpBinding.MaxReceivedMessageSize = li_MaxMsgLength;
          lk_NetTcpBinding.MaxBufferPoolSize = li_MaxMsgLength;
          lk_NetTcpBinding.MaxBufferSize = (int)Math.Min(li_MaxMsgLength, int.MaxValue);

          string lk_LocalPath = lk_NetTcpBinding.Scheme + "://" +
            (String.IsNullOrEmpty(ak_Arguments.NetTcpBinding.Address) ? "localhost" : ak_Arguments.NetTcpBinding.Address) +
            ":" + (ak_Arguments.NetTcpBinding.Port + ak_ServiceHost.TcpPortOffset) + "/" + as_HostBaseName + "/" + as_HostName;

          if(lk_ServiceConfig.UseNameInPath) {
            lk_LocalPath += "/" + lk_Info.Key;
          }

          lk_Endpoint = ak_ServiceHost.ServiceHost.AddServiceEndpoint(
            lk_ServiceConfig.InterfaceType, lk_NetTcpBinding, lk_LocalPath);

          lk_Info.Value.ServiceEndpoints.Add(lk_Endpoint);
        }

        if((le_Binding & e_Binding.Http) != 0) {
          // The service's security mode decides between http and https. The service's own
          // HttpListenerPort wins over the configured port, and an empty address means localhost.
          var lk_WebHttpBinding =
            new WebHttpBinding(lk_ServiceConfig.HttpSecurityMode);

          lk_WebHttpBinding.TransferMode = lk_ServiceConfig.TransferMode;

          var li_HttpListenerPort = lk_ServiceConfig.HttpListenerPort ??
            ak_Arguments.HttpBinding.Port;

          var ls_HttpListenerAddress = ak_Arguments.HttpBinding.Address;
          ls_HttpListenerAddress = String.IsNullOrEmpty(ls_HttpListenerAddress) ? "localhost" :
            ls_HttpListenerAddress;

          // Client certificates are required only when the host has a custom validator and this
          // service supplies one. That validator joins the host's composite, where any listed
          // validator may accept a certificate. Otherwise Basic authentication is set.
          if((lk_CustomCertificateValidator != null) &&
            lk_ServiceConfig.CertificateValidator != null) {
            lk_CustomCertificateValidator.Validators.Add(lk_ServiceConfig.CertificateValidator);
            lk_WebHttpBinding.Security.Transport.ClientCredentialType =
              HttpClientCredentialType.Certificate;
          } else {
            lk_WebHttpBinding.Security.Transport.ClientCredentialType =
              HttpClientCredentialType.Basic;
          }

          SetXmlReaderQuotas(lk_WebHttpBinding.ReaderQuotas);

          lk_WebHttpBinding.MaxReceivedMessageSize = li_MaxMsgLength;
          lk_WebHttpBinding.MaxBufferPoolSize = li_MaxMsgLength;
          lk_WebHttpBinding.MaxBufferSize = (int)Math.Min(li_MaxMsgLength, int.MaxValue);

          string lk_LocalPath = lk_WebHttpBinding.Scheme + "://" +
            ls_HttpListenerAddress + ":" + li_HttpListenerPort + "/" + as_HostBaseName + "/" +
            as_HostName;

          if(lk_ServiceConfig.UseNameInPath) {
            lk_LocalPath += "/" + lk_Info.Key;
          }

          lk_Endpoint = ak_ServiceHost.ServiceHost.AddServiceEndpoint(
            lk_ServiceConfig.InterfaceType, lk_WebHttpBinding, lk_LocalPath);

          // Replies and outgoing requests use JSON and request bodies are wrapped; exceptions turn
          // into JSON replies with an HTTP status.
          var lk_JsonHttpBehavior = new JsonExceptionWebHttpBehavior();
          lk_JsonHttpBehavior.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
          lk_JsonHttpBehavior.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
          lk_JsonHttpBehavior.DefaultBodyStyle = WebMessageBodyStyle.WrappedRequest;

          lk_Endpoint.Behaviors.Add(lk_JsonHttpBehavior);
          lk_Info.Value.ServiceEndpoints.Add(lk_Endpoint);
        }

        lk_Info.Value.ActiveBindings = le_Binding;

        // Uses the last endpoint created for this service and is skipped when every binding was
        // disabled. The contract behavior gets the host's Type and constructor arguments, both
        // null for an instance host.
        if(lk_Endpoint != null) {
          lk_Endpoint.Contract.Behaviors.Add(
            new k_ContractBehavior(ak_ServiceHost.Type, ak_ServiceHost.ConstructorParameters));

          foreach(var lk_OperationDescription in lk_Endpoint.Contract.Operations) {
            var lk_Serializer = lk_OperationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
            // Mono's service contracts carry no serializer behaviour; its own limit stays then.
            if(lk_Serializer != null) {
              // Raises the object-graph limit to 1,000,000 items wherever a serializer behavior
              // exists.
              lk_Serializer.MaxItemsInObjectGraph = 1000000;
            }

            // Every operation gets the service's known types.
            foreach(var lk_KnownType in lk_Info.Value.ServiceConfig.KnownTypes) {
              lk_OperationDescription.KnownTypes.Add(lk_KnownType);
            }
          }
        }
      }

      // An exception from Open reaches the caller of AddService or RemoveService after the service
      // table has already been changed.
      ak_ServiceHost.ServiceHost.Open();
    }

    /// <summary>
    /// Empties each service's endpoint list first, so Services stops reporting them, then closes an
    /// opened or newly created host with a 5-second timeout. A host that ends neither Closed nor
    /// Faulted raises CommunicationException and stays referenced. Otherwise the reference is
    /// dropped, so the next build creates a fresh host.
    /// </summary>
    private static void CloseHost(k_HostInfo lk_ServiceHostInfo) {
      foreach(var lk_EndpointInfo in lk_ServiceHostInfo.EndpointInfos.Values) {
        lk_EndpointInfo.ServiceEndpoints = new List<ServiceEndpoint>();
      }

      if(lk_ServiceHostInfo.ServiceHost != null) {
        if(lk_ServiceHostInfo.ServiceHost.State == CommunicationState.Opened ||
          lk_ServiceHostInfo.ServiceHost.State == CommunicationState.Created) {
          lk_ServiceHostInfo.ServiceHost.Close(TimeSpan.FromSeconds(5));
        }

        if(lk_ServiceHostInfo.ServiceHost.State != CommunicationState.Closed &&
          lk_ServiceHostInfo.ServiceHost.State != CommunicationState.Faulted) {
          throw new CommunicationException("Could not close host.");
        }

        lk_ServiceHostInfo.ServiceHost = null;
      }
    }

    /// <summary>
    /// Lifts every reader quota to its maximum, so large arrays, long strings and deep documents
    /// pass the reader's limits.
    /// </summary>
    private static void SetXmlReaderQuotas(XmlDictionaryReaderQuotas ak_Quotas) {
      ak_Quotas.MaxArrayLength = XmlDictionaryReaderQuotas.Max.MaxArrayLength;
      ak_Quotas.MaxBytesPerRead = XmlDictionaryReaderQuotas.Max.MaxBytesPerRead;
      ak_Quotas.MaxDepth = XmlDictionaryReaderQuotas.Max.MaxDepth;
      ak_Quotas.MaxNameTableCharCount = XmlDictionaryReaderQuotas.Max.MaxNameTableCharCount;
      ak_Quotas.MaxStringContentLength = XmlDictionaryReaderQuotas.Max.MaxStringContentLength;
    }

    #region k_IWcfHost Members

    public IService[] Services {
      get {
        var lk_Services = new List<IService>();

        lock(mk_HostInfos) {
          foreach(var lk_HostInfo in mk_HostInfos.Values) {
            foreach(var lk_EndpointInfo in lk_HostInfo.EndpointInfos.Values) {
              foreach(var lk_Endpoint in lk_EndpointInfo.ServiceEndpoints) {
                var le_Binding = (e_Binding)0;

                if(lk_Endpoint.Address.ToString().StartsWith("https://") ||
                  lk_Endpoint.Address.ToString().StartsWith("http://")) {
                  le_Binding = e_Binding.Http;
                } else if(lk_Endpoint.Address.ToString().StartsWith("net.pipe://")) {
                  le_Binding = e_Binding.NetPipe;
                } else if(lk_Endpoint.Address.ToString().StartsWith("net.tcp://")) {
                  le_Binding = e_Binding.NetTcp;
                }

                var lk_Uri = lk_Endpoint.Address.Uri;
                var lk_Name = new AssemblyName(lk_Endpoint.Contract.ContractType.Assembly.FullName);

                lk_Services.Add(
                  new k_Service(
                    lk_Uri.Scheme + "://<host>" + (le_Binding == e_Binding.NetTcp ? ":" + lk_Uri.Port : "") + lk_Uri.PathAndQuery,
                    le_Binding,
                    Assembly.CreateQualifiedName(lk_Name.Name, lk_Endpoint.Contract.ContractType.FullName),
                    lk_EndpointInfo.ServiceConfig.TransferMode,
                    Array.ConvertAll(
                      lk_EndpointInfo.ServiceConfig.KnownTypes,
                      delegate(Type ak_Type) { return ak_Type.AssemblyQualifiedName; }),
                    lk_EndpointInfo.ServiceConfig.Advertise));
                }
              }
            }
          }

        return lk_Services.ToArray();
      }
    }

    public bool HasServices {
      get {
        // True as soon as any host is registered, whether or not it has services.
        return mk_HostInfos.Count > 0;
      }
    }

    /// <summary>
    /// Registers a host without opening it; it opens when its first service is added. A duplicate
    /// name throws from Dictionary.Add before the offset counter moves.
    /// </summary>
    public void AddHost(object ak_Instance, string as_Name) {
      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_Name;

      var lk_HostInfo = new k_HostInfo();
      lk_HostInfo.Instance = ak_Instance;

      lock(mk_HostInfos) {
        mk_HostInfos.Add(ls_FullName, lk_HostInfo);
        lk_HostInfo.TcpPortOffset = mi_HostCount++;
      }
    }

    /// <summary>
    /// Same as the instance overload, but the ServiceHost is built from the type, and the
    /// constructor arguments go to the contract behavior.
    /// </summary>
    public void AddHost(Type ak_Type, object[] ak_ConstructorParameters, string as_Name) {
      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_Name;

      var lk_HostInfo = new k_HostInfo();
      lk_HostInfo.Type = ak_Type;
      lk_HostInfo.ConstructorParameters = ak_ConstructorParameters;

      lock(mk_HostInfos) {
        mk_HostInfos.Add(ls_FullName, lk_HostInfo);
        lk_HostInfo.TcpPortOffset = mi_HostCount++;
      }
    }

    /// <summary>
    /// Requires an interface type and a registered host, and rejects a second service with the same
    /// name. The whole host is closed and rebuilt, so its other services are briefly unreachable.
    /// </summary>
    public void AddService(string as_HostName, string as_Name, k_ServiceConfig ak_ServiceConfig) {
      if(ak_ServiceConfig.InterfaceType == null) {
        throw new ArgumentException(
          "Service configuration does not define an interface type.", "ak_ServiceConfig");
      }

      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_HostName;

      k_HostInfo lk_ServiceHost;
      k_EndpointInfo lk_Endpoint;

      lock(mk_HostInfos) {
        if(!mk_HostInfos.TryGetValue(ls_FullName, out lk_ServiceHost)) {
          throw new ArgumentException(@"Unknown host name """ + as_HostName + @"""." , "as_HostName");
        }

        if(lk_ServiceHost.EndpointInfos.TryGetValue(as_Name, out lk_Endpoint)) {
          throw new ArgumentException("Service with same name is already registered.");
        }

        CloseHost(lk_ServiceHost);

        lk_ServiceHost.EndpointInfos.Add(as_Name, new k_EndpointInfo(ak_ServiceConfig));
        BuildAndOpenHost(mk_Arguments.HostBaseName, as_HostName, lk_ServiceHost, DefaultBindings, mk_Arguments);
      }
    }

    /// <summary>
    /// False when either the host or the service name is unknown.
    /// </summary>
    public bool ContainsService(string as_HostName, string as_Name) {
      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_HostName;

      k_HostInfo lk_ServiceHost;
      k_EndpointInfo lk_Endpoint;

      lock(mk_HostInfos) {
        if(!mk_HostInfos.TryGetValue(ls_FullName, out lk_ServiceHost)) {
          return false;
        }

        if(!lk_ServiceHost.EndpointInfos.TryGetValue(as_Name, out lk_Endpoint)) {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Closes and forgets the host; its port offset is not handed out again. Returns false for an
    /// unknown name.
    /// </summary>
    public bool RemoveHost(string as_Name) {
      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_Name;

      k_HostInfo lk_ServiceHost;

      lock(mk_HostInfos) {
        if(!mk_HostInfos.TryGetValue(ls_FullName, out lk_ServiceHost)) {
          return false;
        }

        CloseHost(lk_ServiceHost);
        mk_HostInfos.Remove(ls_FullName);
      }

      return true;
    }

    /// <summary>
    /// Rebuilds the host without the service. Removing its last service leaves the host closed,
    /// because BuildAndOpenHost then returns early.
    /// </summary>
    public bool RemoveService(string as_HostName, string as_Name) {
      var ls_FullName = mk_Arguments.HostBaseName + "/" + as_HostName;

      k_HostInfo lk_ServiceHost;
      k_EndpointInfo lk_Endpoint;

      lock(mk_HostInfos) {
        if(!mk_HostInfos.TryGetValue(ls_FullName, out lk_ServiceHost)) {
          return false;
        }

        if(!lk_ServiceHost.EndpointInfos.TryGetValue(as_Name, out lk_Endpoint)) {
          return false;
        }

        CloseHost(lk_ServiceHost);
        lk_ServiceHost.EndpointInfos.Remove(as_Name);

        BuildAndOpenHost(mk_Arguments.HostBaseName, as_HostName, lk_ServiceHost, DefaultBindings, mk_Arguments);
      }

      return true;
    }

    /// <summary>
    /// Any exception while closing a host is swallowed, so the remaining hosts are still closed;
    /// the host table itself is kept.
    /// </summary>
    public void Dispose() {
      lock(mk_HostInfos) {
        foreach(var lk_ServiceHost in mk_HostInfos.Values) {
          try {
            lk_ServiceHost.ServiceHost.Close();
          } catch { }
        }
      }
    }

    #endregion
  }
}
