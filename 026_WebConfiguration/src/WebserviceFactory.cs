using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace Web.Configuration
{
    public partial class MvcApplication
    {
        public static readonly WebserviceFactory WebserviceFactory = new WebserviceFactory();
    }

    /// <summary>
    /// Creates the site's client of a web-service contract: the client class of this assembly
    /// that implements it, for the endpoint of that name in Web.config (empty: the contract's
    /// first endpoint).
    /// </summary>
    public class WebserviceFactory
    {
        public T ConnectToService<T>(string endpointConfigurationName) where T : class
        {
            Type clientType = typeof(WebserviceFactory).Assembly.GetTypes()
                .First(type => typeof(T).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract);
            // WCF's wildcard name ("*") refuses a contract with several endpoints (one for each
            // language), so the first is looked up by the contract's configuration name.
            if (string.IsNullOrEmpty(endpointConfigurationName))
            {
                string contract = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces())
                    .Select(type => type.GetCustomAttributes(typeof(ServiceContractAttribute), false).Cast<ServiceContractAttribute>().FirstOrDefault())
                    .First(attribute => attribute != null && attribute.ConfigurationName != null).ConfigurationName;
                endpointConfigurationName = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints
                    .Cast<ChannelEndpointElement>().First(endpoint => endpoint.Contract == contract).Name;
            }
            return (T)Activator.CreateInstance(clientType, endpointConfigurationName);
        }
    }
}
