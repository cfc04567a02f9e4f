/*
 * Describes a simulated payment device for testing, with a fixed class id and a few boolean
 * switches. Its constructor presets the name, takes the device name from the shared string table,
 * and turns on test mode, accounts and the volatile flag while leaving retransfer off.
 */
using Newtonsoft.Json;
using RenmeVan;
using System;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PaymentSimulationDialogBoxData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "0550dfaf-eec1-4e16-a59e-d37ff6395a56";

        [JsonIgnore]
        public String type
        {
            get
            {
                return "Simulation";
            }
        }

        [JsonProperty("@save-mode")]
        public override String savemode
        {
            get;
            set;
        }

        [JsonProperty("@name")]
        public override String name
        {
            get;
            set;
        }

        [JsonProperty("@clsid")]
        public override String clsid
        {
            get
            {
                return Clsid;
            }
            set { }
        }

        [JsonProperty("@enabled")]
        public override Boolean enabled
        {
            get;
            set;
        }

        [JsonProperty("device-name")]
        public String devicename
        {
            get;
            set;
        }

        [JsonProperty("test-mode")]
        public Boolean testmode
        {
            get;
            set;
        }

        [JsonProperty("account-enabled")]
        public Boolean accountenabled
        {
            get;
            set;
        }

        [JsonProperty("retransfer-enabled")]
        public Boolean retransferenabled
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized under the key "volatile", which differs from the property name isVolatile.
        /// </summary>
        [JsonProperty("volatile")]
        public Boolean isVolatile
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public PaymentSimulationDialogBoxData()
        {
            name = "Payment simulation dialog box (for testing) ";
            // The string is fetched from StringTable.Instance when the object is built and stored
            // here, so later changes to the table do not change this property.
            devicename = StringTable.Instance[11600];
            testmode = true;
            accountenabled = true;
            retransferenabled = false;
            isVolatile = true;
        }
    }
}
