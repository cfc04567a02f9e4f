/*
 * Names a user by name, address and country id under "@"-prefixed JSON keys, plus an avatar. Only
 * countryid is initialized, so the other members start null.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class UserData
    {
        public UserData()
        {
            countryid = 0;
        }
        [JsonProperty("@name")]
        public string name { get; set; }
        
        [JsonProperty("@address")]
        public string address { get; set; }

        [JsonProperty("@country-id")]
        public int countryid { get; set; }
        
        [JsonProperty("avatar")]
        public AvatarData avatar { get; set; }
    }
}
