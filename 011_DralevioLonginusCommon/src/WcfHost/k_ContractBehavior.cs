/*
 * Acts only on the service side: when the dispatcher is built, it installs a k_InstanceProvider
 * created with the stored instance type and parameters. WCF then obtains service objects from that
 * provider rather than constructing them itself. The client, binding-parameter and validation
 * hooks do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Dralevio.Longinus.Common.WcfHost
{
  class k_ContractBehavior : IContractBehavior
  {
    public k_ContractBehavior(Type ak_InstanceType, object[] ak_Parameters)
    {
      mk_InstanceType = ak_InstanceType;
      mk_Parameters = ak_Parameters;
    }

    public void AddBindingParameters(ContractDescription ak_ContractDescription, ServiceEndpoint ak_Endpoint, BindingParameterCollection ak_BindingParameters)
    {
    }

    public void ApplyClientBehavior(ContractDescription ak_ContractDescription, ServiceEndpoint ak_Endpoint, ClientRuntime ak_ClientRuntime)
    {
    }

    public void ApplyDispatchBehavior(ContractDescription ak_ContractDescription, ServiceEndpoint ak_Endpoint, DispatchRuntime ak_DispatchRuntime)
    {
      ak_DispatchRuntime.InstanceProvider = new k_InstanceProvider(mk_InstanceType, mk_Parameters);
    }

    public void Validate(ContractDescription ak_ContractDescription, ServiceEndpoint ak_Endpoint)
    {
    }

    private Type mk_InstanceType;
    private object[] mk_Parameters;
  }
}
