using System;
using System.Linq;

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
            return (T)Activator.CreateInstance(clientType, string.IsNullOrEmpty(endpointConfigurationName) ? "*" : endpointConfigurationName);
        }
    }
}
