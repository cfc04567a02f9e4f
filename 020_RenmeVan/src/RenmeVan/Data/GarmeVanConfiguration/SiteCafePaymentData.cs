/*
 * Describes a networked payment integration device: a fixed class id, a debug switch,
 * device-disable and server-use switches, and a server name with two port numbers. The constructor
 * sets the name, an empty server name and 45540 for both ports. The three booleans keep their
 * default of false, so useserver is off after construction.
 */
using Newtonsoft.Json;
using System;
namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SiteCafePaymentData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "e6c19b37-c3db-45db-90a0-4abda91a091a";

        [JsonIgnore]
        public String type
        {
            get
            {
                return "SiteCafe";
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

        [JsonProperty]
        public Boolean debugmode
        {
            get;
            set;
        }

        [JsonProperty("disable-devices")]
        public Boolean disabledevices
        {
            get;
            set;
        }

        [JsonProperty("use-server")]
        public Boolean useserver
        {
            get;
            set;
        }

        [JsonProperty("server-name")]
        public String servername
        {
            get;
            set;
        }

        [JsonProperty("server-port")]
        public int serverport
        {
            get;
            set;
        }

        [JsonProperty("discovery-port")]
        public int discoveryport
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public SiteCafePaymentData()
        {
            name = "Others: SiteCafe for Cybercafes";
            servername = "";
            // Both ports default to the same number, but they are separate properties, so changing
            // one leaves the other at 45540.
            serverport = 45540;
            discoveryport = 45540;
        }
    }
}
