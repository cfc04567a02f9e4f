using System;
using System.Collections.Generic;

namespace Dralevio.Configuration.Manager
{
    /// <summary>
    /// Holds the configurations of an application by name.
    /// </summary>
    public interface IConfigurationManager
    {
        String DefaultConfigurationName { get; }
        void AddConfiguration(String as_Name, k_Configuration ak_Configuration);
        /// <summary>
        /// Null when there is no configuration of that name.
        /// </summary>
        k_Configuration GetConfiguration(String as_Name);
    }

    /// <summary>
    /// A configuration manager whose configurations are files.
    /// </summary>
    public interface IConfigFileManager : IConfigurationManager
    {
    }

    public class k_ConfigurationManager : IConfigurationManager
    {
        private readonly Dictionary<String, k_Configuration> mk_Configurations = new Dictionary<String, k_Configuration>();

        public String DefaultConfigurationName
        {
            get { return "Default"; }
        }

        /// <summary>
        /// A configuration of the same name is replaced.
        /// </summary>
        public void AddConfiguration(String as_Name, k_Configuration ak_Configuration)
        {
            lock (mk_Configurations)
                mk_Configurations[as_Name ?? DefaultConfigurationName] = ak_Configuration;
        }

        public k_Configuration GetConfiguration(String as_Name)
        {
            k_Configuration lk_Configuration;
            lock (mk_Configurations)
                mk_Configurations.TryGetValue(as_Name ?? DefaultConfigurationName, out lk_Configuration);
            return lk_Configuration;
        }
    }

    public class k_ConfigFileManager : k_ConfigurationManager, IConfigFileManager
    {
    }
}
