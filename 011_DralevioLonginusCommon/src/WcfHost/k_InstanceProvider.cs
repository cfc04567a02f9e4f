/*
 * Supplies WCF service objects by creating a new instance of the stored type on every request. The
 * message-bound overload passes the stored constructor arguments; the other overload uses the
 * parameterless constructor. ReleaseInstance does nothing with the released object.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;

namespace Dralevio.Longinus.Common.WcfHost {
  internal class k_InstanceProvider : IInstanceProvider {
    private Type mk_InstanceType;
    private object[] mk_Parameters;

    public k_InstanceProvider(Type ak_InstanceType, object[] ak_Parameters) {
      mk_InstanceType = ak_InstanceType;
      mk_Parameters = ak_Parameters;
    }

    public object GetInstance(InstanceContext ak_InstanceContext, Message ak_Message) {
      return Activator.CreateInstance(mk_InstanceType, mk_Parameters);
    }

    public object GetInstance(InstanceContext ak_InstanceContext) {
      return Activator.CreateInstance(mk_InstanceType);
    }

    public void ReleaseInstance(InstanceContext ak_InstanceContext, object ak_Instance) { }
  }
}
