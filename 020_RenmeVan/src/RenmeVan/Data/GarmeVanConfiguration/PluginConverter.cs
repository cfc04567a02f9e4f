/*
 * Reads a keyed list of plugin components, picking the concrete data class from each object's
 * "@clsid" attribute and storing the result under that id.
 */
using System.Collections.Generic;

using RenmeVan.Validation;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PluginConverter : NamedObjectListConverter<ComponentData>
    {
        /// <summary>
        /// The id is read from the already-parsed objectContent, and then the reader is
        /// deserialized into the matching class. The string switch is exact and case-sensitive, so
        /// the uppercase id matches only uppercase text, and a lowercase spelling of it falls
        /// through to the default case. Unknown ids become a GenericComponentData that keeps the
        /// raw JObject in config and is then populated from the reader. Because entries are
        /// assigned through the indexer, a repeated id replaces the earlier entry.
        /// </summary>
        protected override void AddObject(Dictionary<string, ComponentData> result, JsonReader reader, JsonSerializer serializer, JObject objectContent)
        {
            string clsid = objectContent.Value<string>("@clsid");
            switch (clsid)
            {
                case "5aadd108-c1ba-4fe7-8096-65cf19d58e14":
                    result[clsid] = serializer.Deserialize<SiteCamPluginData>(reader);
                    break;

                case "476d1841-6b58-424f-a9e5-f024f0384ab1":
                    result[clsid] = serializer.Deserialize<SiteCashPluginData>(reader);
                    break;

                case "224a0aa6-0d86-48d5-874f-a308029209d0":
                    result[clsid] = (ComponentData)serializer.Deserialize<SiteCoachPluginData>(reader);
                    break;

                case "f0c667df-b700-11d3-a785-00400547c51f":
                    result[clsid] = serializer.Deserialize<SiteDogPluginData>(reader);
                    break;

                case "0a340eb7-1bf6-450c-b6cf-a578d55839be":
                    result[clsid] = serializer.Deserialize<SitePhonePluginData>(reader);
                    break;

                case "2F5B83E1-88BC-44D2-9E5D-B3D621C4A292":
                    result[clsid] = serializer.Deserialize<SiteRemotePluginData>(reader);
                    break;

                default:
                    var dat = new GenericComponentData() { config = objectContent };
                    serializer.Populate(reader, dat);
                    result[clsid] = dat;
                    break;
            }
        }
    }
}
