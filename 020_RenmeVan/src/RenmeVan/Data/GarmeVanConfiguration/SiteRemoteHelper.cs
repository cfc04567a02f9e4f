/*
 * Machine, host, port and credential settings. Every property carries JsonIgnore, so Json.NET
 * neither writes nor reads them, and each is marked CustomRequired.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SiteRemoteHelper
    {
        [JsonIgnore, CustomRequired]
        public string MachineName { get; set; }

        [JsonIgnore, CustomRequired]
        public string HostName { get; set; }

        [JsonIgnore, CustomRequired]
        public int Port { get; set; }

        [JsonIgnore, CustomRequired]
        public string UserName { get; set; }

        [JsonIgnore, CustomRequired]
        public string Password { get; set; }

        public SiteRemoteHelper()
        {
            MachineName = "";
            // Host and port get fixed defaults, while the name and credential fields start empty.
            HostName = "www.siteremote.net";
            Port = 8086;
            UserName = "";
            Password = "";
        }
    }
}
