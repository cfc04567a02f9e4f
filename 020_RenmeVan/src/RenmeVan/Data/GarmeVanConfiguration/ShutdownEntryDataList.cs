/*
 * Wraps the schedule entries under the key "shutdown-entry". The default list holds one reboot at
 * 04:00:00 with weekday 7, one past saSunday (6).
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ShutdownEntryDataList
    {
        public ShutdownEntryDataList()
        {
            data = new ShutdownEntryData[1];
            data[0] = new ShutdownEntryData();
            data[0].action = (int)ShutdownEntryData.Action.saReboot;
            data[0].hour = 4;
            data[0].weekday = 7;
        }
        
        [JsonProperty("shutdown-entry", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ShutdownEntryData[] data { get; set; }
    }
}
