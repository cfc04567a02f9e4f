/*
 * Reads a provider list keyed by name. For each object, AddObject reads its "@name", deserializes
 * the matching provider class from the reader, and adds it under that name. Unrecognized names
 * become a GenericProviderData that keeps the raw JObject in config.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SitePhoneProviderConverter : NamedObjectListConverter<ProviderData>
    {
        protected override void AddObject(
            Dictionary<string, ProviderData> result, 
            JsonReader reader, 
            JsonSerializer serializer, 
            JObject objectContent
        )
        {
            // A missing "@name" yields null, which falls to default and makes Dictionary.Add
            // throw; a repeated name also throws on Add.
            string name = objectContent.Value<string>("@name");

            switch(name)
            {
                case SkypeProviderData.Name: result.Add(name, serializer.Deserialize<SkypeProviderData>(reader)); break;

                case SipProviderData.Name:
                    result.Add(name, serializer.Deserialize<SipProviderData>(reader));
                    break;

                case SkypeKitProviderData.Name:
                    result.Add(name, serializer.Deserialize<SkypeKitProviderData>(reader));
                    break;

                default: 
                    GenericProviderData genericObject = new GenericProviderData("") { config = objectContent};
                    serializer.Populate(reader, genericObject);
                    result.Add(name, genericObject);
                    break;
            } 
        }
    }
}
