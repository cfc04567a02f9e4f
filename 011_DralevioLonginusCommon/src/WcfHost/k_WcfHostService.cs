/*
 * Served by the internal "WcfHost" host as one shared instance, with exception details sent in
 * faults. GetServiceInfos walks the host's Services, skips services that are not advertised or
 * have no binding in the mask, and copies the rest with the binding narrowed to the mask. For
 * example, NetTcp under mask Http is skipped, while under Http | NetTcp it stays NetTcp.
 * HasServiceInfos passes on HasServices.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Dralevio.Longinus.Common.WcfHost {
  [ServiceBehavior(IncludeExceptionDetailInFaults = true,
    InstanceContextMode = InstanceContextMode.Single)]
  internal class k_WcfHostService : IWcfHostService {
    public k_WcfHostService(IWcfHost ak_WcfHost) {
      if(ak_WcfHost == null) {
        throw new ArgumentNullException("ak_WcfHost");
      }

      mk_WcfHost = ak_WcfHost;
    }

    public k_ServiceInfo[] GetServiceInfos(e_Binding ae_BindingMask) {
      var lk_ServiceInfos = new List<k_ServiceInfo>();

      foreach(k_Service lk_Service in mk_WcfHost.Services) {
        if(!lk_Service.IsAdvertised) {
          continue;
        }

        if((lk_Service.Binding & ae_BindingMask) == 0) {
          continue;
        }

        lk_ServiceInfos.Add(
          new k_ServiceInfo(
            lk_Service.Address, lk_Service.Binding & ae_BindingMask,
            lk_Service.ContractTypeName, lk_Service.TransferMode,
            lk_Service.KnownTypes));
      }

      return lk_ServiceInfos.ToArray();
    }

    public bool HasServiceInfos() {
      return mk_WcfHost.HasServices;
    }

    private IWcfHost mk_WcfHost;
  }
}
