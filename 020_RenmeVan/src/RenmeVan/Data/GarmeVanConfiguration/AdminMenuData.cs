/*
 * Holds the administration-menu options as JSON-mapped properties. These are an enabled flag,
 * notification switches and thresholds in overall and per-device forms, toggles for credit, reset,
 * mail on reset and sales report, and a recipient address. The constructor gives every option a
 * fixed default, with the menu disabled, both auto-notifications off and all thresholds zero.
 */
#region Using


using RenmeVan.Validation;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion


namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class AdminMenuData
    {
        public AdminMenuData()
        { 
            enabled = false;
            autonotification = false;
            notificationthreshold = 0;
            autonotificationperdevice = false;
            notificationthresholdperdevice = 0;
            notificationTransactions = 0;
            notificationTransactionsperdevice = 0;
            credit = true;
            reset = true;
            mailonreset = true;
            salesreport = true;
            recipient = "";
        }
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("auto-notification")]
        public bool autonotification { get; set; }

        [JsonProperty("notification-threshold")]
        public int notificationthreshold { get; set; }

        [JsonProperty("auto-notification-perdevice")]
        public bool autonotificationperdevice { get; set; }

        [JsonProperty("notification-threshold-perdevice")]
        public int notificationthresholdperdevice { get; set; }

        [JsonProperty("notification-Transactions")]
        public int notificationTransactions { get; set; }

        [JsonProperty("notification-Transactions-perdevice")]
        public int notificationTransactionsperdevice { get; set; }

        [JsonProperty]
        public bool credit { get; set; }

        [JsonProperty]
        public bool reset { get; set; }

        [JsonProperty("mail-on-reset")]
        public bool mailonreset { get; set; }

        [JsonProperty("sales-report")]
        public bool salesreport { get; set; }

        [CustomRegularExpression(@"^[a-z0-9_\+-]+(\.[a-z0-9_\+-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,4})$", ErrorMessage = "1008")]
        [JsonProperty]
        public string recipient { get; set; }
    }
}
