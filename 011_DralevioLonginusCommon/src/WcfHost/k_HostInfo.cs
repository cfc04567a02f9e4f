/*
 * Describes one host slot of k_WcfHost: either a ready Instance, or a Type with
 * ConstructorParameters, to serve from. It also holds the ServiceHost currently built for it (null
 * while closed) and the services to expose, keyed by service name. BuildAndOpenHost prefers Type
 * over Instance and leaves a host with no EndpointInfos entries unopened.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Dralevio.Longinus.Common.WcfHost {
  internal class k_HostInfo {
    public k_HostInfo() {
      mk_EndpointInfos = new Dictionary<string, k_EndpointInfo>();
    }

    private object mk_Instance;
    private Type mk_Type;
    private object[] mk_Parameters;
    private ServiceHost mk_ServiceHost;
    private IDictionary<string, k_EndpointInfo> mk_EndpointInfos;

    public object Instance {
      get { return mk_Instance; }
      set { mk_Instance = value; }
    }

    public Type Type {
      get { return mk_Type; }
      set { mk_Type = value; }
    }

    public object[] ConstructorParameters {
      get { return mk_Parameters; }
      set { mk_Parameters = value; }
    }

    public ServiceHost ServiceHost {
      get { return mk_ServiceHost; }
      set { mk_ServiceHost = value; }
    }

    /// <summary>
    /// This host's net.tcp endpoints listen on the configured port plus this offset.
    /// </summary>
    public int TcpPortOffset { get; set; }

    public IDictionary<string, k_EndpointInfo> EndpointInfos {
      get { return mk_EndpointInfos; }
      set { mk_EndpointInfos = value; }
    }
  }
}
