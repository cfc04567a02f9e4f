/*
 * Turns one named entry of an activator list into the matching concrete device object. The entry's
 * "@clsid" is compared with each device from ScreensaverActivatorsData.LoadDevices, and on a match
 * the reader is deserialized as that device's runtime type, so the subclass's own JSON mappings
 * apply.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeVan.Validation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ActivatorConverter : NamedObjectListConverter<ComponentData>
    {
        #region Protected Methods (1) 

        protected override void AddObject(Dictionary<string, ComponentData> result, JsonReader reader, JsonSerializer serializer, JObject objectContent)
        {
            String clsid = objectContent.Value<String>("@clsid");

            var darr = ScreensaverActivatorsData.LoadDevices();
            foreach (var d in darr)
            {
                if (d.clsid == clsid)
                {
                    // Stored by clsid through the indexer, so a later entry with the same clsid
                    // replaces an earlier one; if no device matches, nothing is added.
                    result[clsid] = (serializer.Deserialize(reader, d.GetType()) as ComponentData);
                }
            }
        }

        #endregion Protected Methods 
    }
}
