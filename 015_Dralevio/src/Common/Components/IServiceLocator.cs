using System;
using Dralevio.Common.Text;
using Dralevio.Configuration;
using Dralevio.Configuration.Manager;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Answers a service by its type, or null when it has none.
    /// </summary>
    public interface IServiceLocator
    {
        Object FindService(Type ak_Type);
    }

    /// <summary>
    /// Typed lookups on a service locator, and registration through the global service table that
    /// the locator serves.
    /// </summary>
    public static class IServiceLocatorExt
    {
        public static TService Find<TService>(this IServiceLocator ak_SvLocator) where TService : class
        {
            return ak_SvLocator.FindService(typeof(TService)) as TService;
        }

        public static Boolean TryFind<TService>(this IServiceLocator ak_SvLocator, out TService ak_Service) where TService : class
        {
            ak_Service = ak_SvLocator.Find<TService>();
            return ak_Service != null;
        }

        public static TService FindThrow<TService>(this IServiceLocator ak_SvLocator) where TService : class
        {
            TService lk_Service = ak_SvLocator.Find<TService>();
            if (lk_Service == null)
                throw new k_ServiceMissingException(typeof(TService));
            return lk_Service;
        }

        /// <summary>
        /// Registers the service under TService in the locator's global service table. False when
        /// the locator has no table or the type is already registered.
        /// </summary>
        public static Boolean TryRegister<TService>(this IServiceLocator ak_SvLocator, TService ak_Service) where TService : class
        {
            IGlobalServiceTable lk_Table = ak_SvLocator.Find<IGlobalServiceTable>();
            return lk_Table != null && ak_Service != null && lk_Table.TryRegisterService(ak_Service, typeof(TService));
        }

        public static Boolean TryUnregister<TService>(this IServiceLocator ak_SvLocator, TService ak_Service) where TService : class
        {
            IGlobalServiceTable lk_Table = ak_SvLocator.Find<IGlobalServiceTable>();
            return lk_Table != null && ak_Service != null && lk_Table.UnregisterService(ak_Service, typeof(TService));
        }

        public static IEventBroker GetEventBroker(this IServiceLocator ak_SvLocator)
        {
            return ak_SvLocator.FindThrow<IEventBroker>();
        }

        public static IStringMacroMap GetStringMacroMap(this IServiceLocator ak_SvLocator)
        {
            return ak_SvLocator.FindThrow<IStringMacroMap>();
        }

        /// <summary>
        /// Returns the registered environment description, or creates one for this application and
        /// registers it where the locator has a global service table.
        /// </summary>
        public static IEnvironmentDescription EnsureEnvironmentDescription(this IServiceLocator ak_SvLocator)
        {
            IEnvironmentDescription lk_EnvDesc;
            if (ak_SvLocator.TryFind(out lk_EnvDesc))
                return lk_EnvDesc;
            lk_EnvDesc = new k_EnvironmentDescription();
            ak_SvLocator.TryRegister(lk_EnvDesc);
            return lk_EnvDesc;
        }

        /// <summary>
        /// Reads an element of a configuration that the registered configuration manager holds; a
        /// null name means the manager's default configuration. Null when there is no such
        /// configuration.
        /// </summary>
        public static TElement GetConfigurationElement<TElement>(this IServiceLocator ak_SvLocator, String as_ConfigurationName,
            String as_Path) where TElement : class
        {
            IConfigurationManager lk_ConfigMan = ak_SvLocator.FindThrow<IConfigurationManager>();
            k_Configuration lk_Configuration = lk_ConfigMan.GetConfiguration(as_ConfigurationName ?? lk_ConfigMan.DefaultConfigurationName);
            return lk_Configuration == null ? null : lk_Configuration.GetElement<TElement>(as_Path);
        }
    }
}
