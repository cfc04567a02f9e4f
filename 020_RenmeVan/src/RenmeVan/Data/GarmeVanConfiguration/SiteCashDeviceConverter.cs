/*
 * Collects device objects into a dictionary keyed by each object's "@clsid" value; a later object
 * with the same id replaces the earlier one. Each stored object is a new JObject parsed again from
 * the input's text after tabs and line breaks are removed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SiteCashDeviceConverter : NamedObjectListConverter<JObject>
    {
        protected override void AddObject(Dictionary<String, JObject> result, JsonReader reader, JsonSerializer serializer, JObject objectContent)
        {
            String clsid = objectContent.Value<String>("@clsid");

            String jsonstring = objectContent.ToString().Replace("\t", "").Replace("\n", "").Replace("\r", "");
            var obj = JsonConvert.DeserializeObject<JObject>(jsonstring);

            if (!result.ContainsKey(clsid))
            {
                result.Add(clsid, obj);
            }
            else
            {
                result[clsid] = obj;
            }
        }
    }
}
