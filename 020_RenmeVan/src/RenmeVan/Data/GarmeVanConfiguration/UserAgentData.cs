/*
 * Holds a user-agent name, which by default is the literal "$(ComputerName)", and an enabled flag
 * that starts off.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class UserAgentData
    {
        public UserAgentData()
        {
            name = "$(ComputerName)";
            enabled = false;
        }

        [JsonProperty("@name")]
        public string name { get; set; }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }
    }
}
