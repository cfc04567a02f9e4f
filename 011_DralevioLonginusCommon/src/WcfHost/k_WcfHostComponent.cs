/*
 * Wraps a k_WcfHost as a component. Initialize rejects null arguments and runs base
 * initialization, then reads mk_Settings. If HttpBinding names both ConfigurationName and
 * ConfigurationPath, it is replaced by the element fetched from the service locator; NetTcpBinding
 * is used as read. The host is then created and registered as IWcfHost. Dispose unregisters
 * services, disposes the host and clears the held references.
 */
using Dralevio.Common.Components;

namespace Dralevio.Longinus.Common.WcfHost {
  [ComponentConfigurationType(typeof(k_WcfHostArguments))]
  public class k_WcfHostComponent : k_Component<k_WcfHostArguments> {
    public override void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments) {
      if(ak_Arguments == null) {
        throw new System.ArgumentNullException(
          "ak_Arguments", "Arguments for WcfHostComponent may not be empty!");
      }

      base.Initialize(ak_SvLocator, ak_Arguments);

      var lk_HttpBindingArguments = mk_Settings.HttpBinding;
      if(lk_HttpBindingArguments != null && lk_HttpBindingArguments.ConfigurationName != null && lk_HttpBindingArguments.ConfigurationPath != null) {
        mk_Settings.HttpBinding = lk_HttpBindingArguments = ak_SvLocator.GetConfigurationElement<k_HttpBindingArguments>(
                      lk_HttpBindingArguments.ConfigurationName,
                      lk_HttpBindingArguments.ConfigurationPath);
      }

      mk_WcfHost = new k_WcfHost(mk_Settings);

      TryRegister<IWcfHost>(mk_WcfHost);
    }

    public override void Dispose() {
      UnregisterServices(false);

      if(mk_WcfHost != null) {
        mk_WcfHost.Dispose();
      }

      mk_WcfHost = null;
      mk_Settings = null;
      mk_SvLocator = null;
    }

    private k_WcfHost mk_WcfHost;
  }
}
