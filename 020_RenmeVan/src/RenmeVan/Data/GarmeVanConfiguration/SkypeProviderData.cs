/*
 * Provider entry whose only own member is the fixed "@name" "Skype", which selects this type when
 * the list is read.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SkypeProviderData : ProviderData
    {
        public const string Name = "Skype";
        
        [JsonProperty("@name")]
        public override string name
        {
            get { return SkypeProviderData.Name; }
        }
    }
}
