/*
 * Settings for web page playables: a source URI, a flag requiring the local web server that
 * defaults to true, and names fixed to WebPage. They are exported for .xml files, need settings to
 * be created, and cannot be previewed in a browser.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
	[Export(typeof(IPlayableSettings))]
	[ExportMetadata("PlayableName", "WebPage")]
	[ExportMetadata("PlayableSettingsName", "WebPage")]
	[ExportMetadata("FileExtensions", new []{".xml"})]
	[ExportMetadata("NeedsSettingsToCreate", true)]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[DataContract]
	public class WebPagePlayableSettings : PlayableSettingsBase, IGadgetPlayableSettings
	{
		public WebPagePlayableSettings()
		{
			Init();
		}

		[DataMember]
		[PlayableSetting(FillBehaviors.Uniform)]
		public Uri Source { get; set; }

		// Only the server flag is restored; ResetToDefaultValues does not reset Source.
		private void Init()
		{
			RequiresLocalWebServer = true;
		}

		public override void ResetToDefaultValues()
		{
			Init();
		}

		// Unlike the other settings classes in this code, these names carry no DataMember
		// attribute.
		public override string PlayableName
		{
			get { return "WebPage"; }
			set { }
		}
		public override string PlayableSettingsName
		{
			get { return "WebPage"; }
			set { }
		}
		[DataMember]
		public override bool RequiresLocalWebServer { get; set; }

		public override bool CanBePreviewedInBrowser
		{
			get { return false; }
		}

		// Natural length is fixed at 20 seconds; assignments are ignored.
		public TimeSpan NaturalLength
		{
			get { return TimeSpan.FromSeconds(20); }
			set { }
		}
	}
}
