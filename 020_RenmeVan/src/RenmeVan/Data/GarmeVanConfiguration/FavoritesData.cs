/*
 * Stores the favorites flags and the file name as "@"-named JSON properties, with the file name
 * normalized on every assignment.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class FavoritesData
    {
        public FavoritesData()
        {
            enabled = false;
            addfavorites = false;
            savefavorites = false;
            filename = FavoritesData.DefaultFileName; //init with default value
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@addfavorites")]
        public bool addfavorites { get; set; }

        [JsonProperty("@savefavorites")]
        public bool savefavorites { get; set; }

        public const string DefaultFileName = "$(GarmeVanPath)\\xml\\favorites.xml";

        [JsonIgnore]
        private string _filename;
        [JsonProperty("@filename")]
        public string filename
        {
            get
            {
                return _filename;
            }
            set
            {
                //avoid entering 'file://' twice
                _filename = value.Replace("file://","");
            }
        }
    }
}
