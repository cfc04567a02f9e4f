using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// The window rules of the kiosk (which foreign windows it closes or keeps) and the rule
    /// catalogue languages and versions they were taken from. Element names follow the rule
    /// catalogue that WndConfigLoader reads.
    /// </summary>
    public class WindowmanagerData
    {
        public WindowmanagerData()
        {
            window = new WindowData[0];
            lang = new LangData[0];
        }

        [JsonProperty("@enabled")]
        public bool Enabled { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public WindowData[] window { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public LangData[] lang { get; set; }

        public WindowmanagerData Clone()
        {
            return JsonConvert.DeserializeObject<WindowmanagerData>(JsonConvert.SerializeObject(this));
        }
    }

    public class WindowData
    {
        public enum WndAction : byte { }

        public enum CloseType : byte { }

        public WindowData()
        {
            subwindow = new List<SubwindowData>();
        }

        [JsonProperty("@id")] public int id { get; set; }
        [JsonProperty("@langid")] public int langid { get; set; }
        [JsonProperty("title")] public string name { get; set; }
        [JsonProperty("class")] public string className { get; set; }
        [JsonProperty("action")] public WndAction action { get; set; }
        [JsonProperty("enum-subwindows")] public int enumsubwindows { get; set; }
        [JsonProperty("close-on-screensaver")] public bool closeonscreensaver { get; set; }
        [JsonProperty("force-kill")] public bool killprocess { get; set; }
        [JsonProperty("secure")] public bool secure { get; set; }
        [JsonProperty("close-type")] public CloseType closetype { get; set; }
        [JsonProperty("close-command-id")] public int closecommandid { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonListPropertyConverter))]
        public List<SubwindowData> subwindow { get; set; }
    }

    public class SubwindowData
    {
        [JsonProperty("@id")] public int id { get; set; }
        [JsonProperty("title")] public string name { get; set; }
        [JsonProperty("class")] public string className { get; set; }
        [JsonProperty("control-id")] public int controlid { get; set; }
    }

    public class LangData
    {
        [JsonProperty("@id")] public int id { get; set; }
        [JsonProperty("@version")] public int version { get; set; }
    }
}
