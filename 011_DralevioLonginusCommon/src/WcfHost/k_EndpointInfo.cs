/*
 * Bundles a service's configuration, which must not be null, with its active bindings, starting at
 * None, and its service endpoints, starting as an empty list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;

namespace Dralevio.Longinus.Common.WcfHost
{
  class k_EndpointInfo
  {
    public k_EndpointInfo(k_ServiceConfig ak_ServiceConfig)
    {
      if (ak_ServiceConfig == null) throw new ArgumentNullException("ak_ServiceConfig");
      ServiceConfig = ak_ServiceConfig;
      ActiveBindings = e_Binding.None;
      ServiceEndpoints = new List<ServiceEndpoint>();
    }

    public e_Binding ActiveBindings { get; set; }
    public k_ServiceConfig ServiceConfig { get; set; }
    public List<ServiceEndpoint> ServiceEndpoints { get; set; }
  }
}
