/*
 * A k_ServiceInfo extended with an IsAdvertised flag. k_WcfHost.Services builds one per live
 * endpoint, and k_WcfHostService hands out only the advertised ones. The two-argument constructor
 * copies address, binding, contract name, transfer mode and known types from an existing info.
 */
using System.ServiceModel;

namespace Dralevio.Longinus.Common.WcfHost {
  public class k_Service :
    k_ServiceInfo, IService, IServiceInfo {
    public k_Service() {
    }

    public k_Service(
      k_ServiceInfo ak_ServiceInfo, bool ab_Advertised) :
      this(
        ak_ServiceInfo.Address, ak_ServiceInfo.Binding, ak_ServiceInfo.ContractTypeName,
        ak_ServiceInfo.TransferMode, ak_ServiceInfo.KnownTypes, ab_Advertised) {
    }

    public k_Service(
      string as_Address, e_Binding ae_BindingName, string as_ContractTypeName,
      TransferMode ae_TransferMode, string[] ak_KnownTypes, bool ab_Advertised) : 
      base(as_Address, ae_BindingName, as_ContractTypeName, ae_TransferMode, ak_KnownTypes) {
      
      mb_Advertised = ab_Advertised;
    }

    public bool IsAdvertised {
      get { return mb_Advertised; }
      set { mb_Advertised = value; }
    }

    private bool mb_Advertised;
  }
}
