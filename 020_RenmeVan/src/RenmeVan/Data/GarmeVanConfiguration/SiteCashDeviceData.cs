/*
 * SiteCashDeviceData adds a save-mode string, defaulting to "xml", to ComponentData.
 * MEIEBDSBillValidatorData builds on it as a single bill-acceptor device with a constant clsid and
 * type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
	public class SiteCashDeviceData : ComponentData
	{
		public SiteCashDeviceData()
			: base()
		{
			// This call is virtual. When a derived class overrides savemode, the assignment
			// reaches the override, so the derived object still starts with "xml".
			savemode = "xml";
		}

		[JsonProperty("@save-mode")]
		public virtual string savemode { get; set; }
	}

	public class MEIEBDSBillValidatorData : SiteCashDeviceData, ISiteCashDevice
	{
		/// <summary>
		/// Runs after the base constructor, so these values replace any defaults set there.
		/// </summary>
		public MEIEBDSBillValidatorData()
			: base()
		{
			//special default values for this class
			name = "BillAcceptor: MEI EBDS Bill Validator";
			comport = 1;
			enabled = false;
			escrowenabled = false;
		}

		[JsonProperty("@save-mode")]
		public override string savemode { get; set; }

		[JsonIgnore]
		public string type { get { return "BillAcceptor"; } }

		[JsonProperty("@name")]
		public override string name { get; set; }
		
		[JsonIgnore]
		public const string Clsid = "84014e94-4aff-4e6d-99fa-f8a076799876";
		/// <summary>
		/// The setter ignores its input, so the constant Clsid is always written and read back.
		/// </summary>
		[JsonProperty("@clsid")]
		public override string clsid { get { return Clsid; } set { } }

		[JsonProperty("@enabled")]
		public override bool enabled { get; set; }

		[JsonProperty("escrow-enabled")]
		public bool escrowenabled { get; set; }

		[JsonProperty("product-code")]
		public string productcode { get; set; }

		[JsonProperty]
		public int comport { get; set; }

		[JsonProperty("coin-bill")]
		public Cct900Data.CoinBillData[] coinbill { get; set; }
	}
}
