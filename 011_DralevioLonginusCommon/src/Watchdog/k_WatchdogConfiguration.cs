using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Dralevio.Longinus.Common.Watchdog
{
	/// <summary>
	/// The "Watchdog" configuration element:
	/// &lt;Watchdog&gt;&lt;Rules&gt;&lt;Rule Name="" IntervalInMs=""&gt;&lt;TestActions&gt;&lt;Action ActionId=""&gt;&lt;Argument Name="" Value=""/&gt;...
	/// </summary>
	public class k_WatchdogConfiguration
	{
		[XmlArray("Rules"), XmlArrayItem("Rule")]
		public List<k_RuleConfiguration> Rules { get; set; }
	}

	public class k_RuleConfiguration
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string ApplicationName { get; set; }

		[XmlAttribute]
		public int IntervalInMs { get; set; }

		[XmlAttribute]
		public bool SendSessionCommands { get; set; }

		[XmlArrayItem("Action")]
		public List<k_ActionConfiguration> PreparationActions { get; set; }

		[XmlArrayItem("Action")]
		public List<k_ActionConfiguration> TestActions { get; set; }

		[XmlArrayItem("Action")]
		public List<k_ActionConfiguration> SuccessActions { get; set; }

		[XmlArrayItem("Action")]
		public List<k_ActionConfiguration> FailureActions { get; set; }
	}

	public class k_ActionConfiguration
	{
		public k_ActionConfiguration()
		{
			Arguments = new Dictionary<string, string>();
		}

		[XmlAttribute]
		public string ActionId { get; set; }

		[XmlIgnore]
		public Dictionary<string, string> Arguments { get; set; }

		[XmlElement("Argument")]
		public r_Argument[] ArgumentList
		{
			get { return Arguments == null ? null : Arguments.Select(ak_Pair => new r_Argument { Name = ak_Pair.Key, Value = ak_Pair.Value }).ToArray(); }
			set { Arguments = value == null ? null : value.ToDictionary(ar_Argument => ar_Argument.Name, ar_Argument => ar_Argument.Value); }
		}

		public struct r_Argument
		{
			[XmlAttribute]
			public string Name;
			[XmlAttribute]
			public string Value;
		}
	}
}
