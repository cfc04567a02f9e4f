/*
 * Defines a text playable and two settings variants for it. The playable copies text, scroll
 * direction and newline removal from its settings into properties that raise change notifications.
 * For non-XML media files the incoming string is raw file text: it is wrapped into text settings
 * and serialized back to XML before the base class applies it. XML files go to the base class as
 * serialized settings. The two settings classes differ only in default scroll direction, newline
 * handling and settings name.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.Serialization;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Playable
{
	[Export(typeof(IPlayable))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMetadata("Name", "Text")]
	public class TextPlayable : PlayableBase
	{
		private ScrollDirection scrollDirection;
		private bool removeNewLines;
		private string text;
		[ImportingConstructor]
		public TextPlayable(IUnityContainer container) : base(container)
		{
			StatusChanged += OnStatusChanged;
		}

		private void OnStatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
		{
			// Playing makes sure settings are present; Stopped runs a handler that does nothing.
			switch (newStatus)
			{
				case PlayableStatus.Playing:
					PreloadingInternal();
					break;
				case PlayableStatus.Stopped:
					StopInternal();
					break;
			}
		}

		private void PreloadingInternal()
		{
			EnsureSettings(() => { });
		}

		private void StopInternal()
		{
		}

		public ScrollDirection ScrollDirection
		{
			get { return scrollDirection; }
			set
			{
				scrollDirection = value;
				OnPropertyChanged("ScrollDirection");
			}
		}

		public override string PlayableName
		{
			get { return "Text"; }
		}

		public bool RemoveNewLines
		{
			get { return removeNewLines; }
			set
			{
				removeNewLines = value;
				OnPropertyChanged("RemoveNewLines");
			}
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				OnPropertyChanged("Text");
			}
		}

		protected override void OnApplySettings(string serializedSettings)
		{
			// For non-XML files the argument is the file's content, not serialized settings, and
			// becomes the settings' Text.
			if (IsTextFile())
			{
				if (Settings == null)
				{
					Settings = container.Resolve<TextPlayableSettings>();
				}
				(Settings as TextPlayableSettings).Text = serializedSettings;
				// Serializing back to XML gives the base class the same format it receives for XML
				// files.
				base.OnApplySettings(container.Resolve<PlayableSettingsHelper>().GetPlayableSettingsAsXml(Settings));
			}
			else
			{
				base.OnApplySettings(serializedSettings);
				// If the base class leaves Settings unset, reader defaults are used.
				if (Settings == null)
				{
					Settings = new TextReaderPlayableSettings();
				}
			}
			// The settings are cast to TextPlayableSettings here, so Settings must be one of the
			// text settings types when this runs.
			UpdatePropertiesFromSettings();
		}

		private bool IsTextFile()
		{
			string path = StoryboardElement.Item.MediaFile.Path;
			// Example: "news.txt" counts as a text file; "feed.XML" does not because the
			// comparison ignores case; an empty path does not.
			return !string.IsNullOrEmpty(path) &&
			       string.Compare(System.IO.Path.GetExtension(path), ".xml", StringComparison.CurrentCultureIgnoreCase) != 0;
		}

		private void UpdatePropertiesFromSettings()
		{
			var s = Settings as TextPlayableSettings;
			Text = s.Text;
			ScrollDirection = s.ScrollDirection;
			RemoveNewLines = s.RemoveNewLines;
		}
	}

	/// <summary>
	/// The constructor calls the abstract Init, so each subclass sets its defaults during
	/// construction, and ResetToDefaultValues restores them.
	/// </summary>
	[DataContract]
	public abstract class TextPlayableSettings : PlayableSettingsBase
	{
		protected abstract void Init();

		public TextPlayableSettings()
		{
			Init();
		}

		[DataMember]
		public ScrollDirection ScrollDirection { get; set; }

		[DataMember]
		public string Text { get; set; }

		[DataMember]
		public double Speed { get; set; }

		[DataMember]
		public bool RemoveNewLines { get; set; }

		public override void ResetToDefaultValues()
		{
			Init();
		}

		[DataMember]
		public override string PlayableName { get; set; }

		[DataMember]
		public override string PlayableSettingsName { get; set; }

		/// <summary>
		/// The default background is opaque white.
		/// </summary>
		public override Dralevio.Longinus.Server.Components.QuaraFen.ArgbColor DefaultBackgroundColor
		{
			get { return new Dralevio.Longinus.Server.Components.QuaraFen.ArgbColor {A = 255, R = 255, G = 255, B = 255}; }
		}
	}

	[Export(typeof(IPlayableSettings))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMetadata("NeedsSettingsToCreate", true)]
	[ExportMetadata("PlayableName", "Text")]
	[ExportMetadata("PlayableSettingsName", "TextReader")]
	[ExportMetadata("FileExtensions", new[] { ".xml" })]
	[DataContract]
	public class TextReaderPlayableSettings : TextPlayableSettings, IGadgetPlayableSettings
	{
		// Reader defaults: scroll bottom to top, speed 0.5, empty text, line breaks kept.
		protected override void Init()
		{
			ScrollDirection = ScrollDirection.BottomToTop;
			Text = "";
			Speed = 0.5;
			RemoveNewLines = false;
		}

		[DataMember]
		public override string PlayableName
		{
			// The names are fixed; the setters discard deserialized values, so the names always
			// match the export metadata.
			get { return "Text"; }
			set { }
		}

		[DataMember]
		public override string PlayableSettingsName
		{
			get { return "TextReader"; }
			set { }
		}

		// Natural length is fixed at 20 seconds; assignments are ignored.
		public TimeSpan NaturalLength
		{
			get { return TimeSpan.FromSeconds(20); }
			set { }
		}
	}

	/// <summary>
	/// Identical to the reader settings apart from its defaults and its settings name.
	/// </summary>
	[Export(typeof(IPlayableSettings))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMetadata("NeedsSettingsToCreate", true)]
	[ExportMetadata("PlayableName", "Text")]
	[ExportMetadata("PlayableSettingsName", "TickerText")]
	[ExportMetadata("FileExtensions", new[] { ".xml" })]
	[DataContract]
	public class TickerTextPlayableSettings : TextPlayableSettings, IGadgetPlayableSettings
	{
		// Ticker defaults: scroll right to left, speed 0.5, empty text, newlines removed.
		protected override void Init()
		{
			ScrollDirection = ScrollDirection.RightToLeft;
			Speed = 0.5;
			Text = "";
			RemoveNewLines = true;
		}

		[DataMember]
		public override string PlayableName
		{
			get { return "Text"; }
			set { }
		}

		[DataMember]
		public override string PlayableSettingsName
		{
			get { return "TickerText"; }
			set { }
		}

		public TimeSpan NaturalLength
		{
			get { return TimeSpan.FromSeconds(20); }
			set { }
		}
	}
}
