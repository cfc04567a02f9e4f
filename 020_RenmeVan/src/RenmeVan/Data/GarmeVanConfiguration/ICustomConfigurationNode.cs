/*
 * Exposes a read-write Json.NET JObject holding a node's configuration.
 */
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public interface ICustomConfigurationNode
    {
        JObject config { get; set; }
    }
}
