/*
 * Settings for video playables: one fill behavior that defaults to Uniform, plus playable and
 * settings names both fixed to Video. They are exported for a list of video file extensions and do
 * not need settings to be created.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
	[Export(typeof(IPlayableSettings))]
	[ExportMetadata("PlayableName", "Video")]
	[ExportMetadata("PlayableSettingsName", "Video")]
	[ExportMetadata("FileExtensions", new[] { ".wmv", ".mp4", ".mov", ".3gp", ".m4v", "-.avi", "-.mpg", "-.mpeg" })]
	[ExportMetadata("NeedsSettingsToCreate", false)]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[DataContract]
	public class VideoPlayableSettings : PlayableSettingsBase
	{

		// Init is shared by the constructor and ResetToDefaultValues, so the default is defined in
		// one place.
		public VideoPlayableSettings()
		{
			Init();
		}

		[PlayableSetting(FillBehaviors.Uniform)]
		[DataMember]
		public FillBehaviors FillBehavior { get; set; }

		private void Init()
		{
			FillBehavior = FillBehaviors.Uniform;
		}
		public override void ResetToDefaultValues()
		{
			Init();
		}

		[DataMember]
		public override string PlayableName
		{
			get { return "Video"; }
			// The setters discard values, so deserialization cannot change the names.
			set { }
		}

		[DataMember]
		public override string PlayableSettingsName
		{
			get { return "Video"; }
			set { }
		}
	}
}
