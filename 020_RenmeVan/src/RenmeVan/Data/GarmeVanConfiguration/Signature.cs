/*
 * A signature node with a numeric "@type" and text that falls back to a localized prompt.
 */
using Newtonsoft.Json;
using RenmeVan.Data.DefaultParts;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{ 
    public class Signature
    {
        [JsonProperty("@type")]
        public int type { get; set; }

        [JsonIgnore]
        string _text;
        [JsonProperty("#text"), CustomRequired]
        public string text {
            get
            {
                // Null and empty both return the prompt, so the getter never yields an empty
                // string and saving an unset signature writes the prompt text.
                if (_text == null || _text == "")
                    return StringTable.Instance[StringID.RSTR_ID_PleaseEnterSignature];
                else
                    return _text;
            }
            set { _text = value; }
        }

        public Signature()
        {
            type = 0;
        }
    }
}
