/*
 * Web page playable that resolves the configuration at construction and tracks its settings
 * through status changes: they are cleared on Stopped and ensured again on Playing. It takes no
 * part in transitions. GetWebPageUri returns the configured source as it is, or, when the settings
 * list associated files, a relative URI under the media file's folder.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Playable
{
	[Export(typeof(IPlayable))]
	[ExportMetadata("Name", "WebPage")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class WebPagePlayable : PlayableBase, IWebBrowserBasedPlayable
	{
		private IQuaraFenConfiguration configuration;

		[ImportingConstructor]
		public WebPagePlayable(IUnityContainer container) : base(container)
		{
			this.configuration = container.Resolve<IQuaraFenConfiguration>();
			StatusChanged += WebPagePlayable_StatusChanged;
		}

		private void WebPagePlayable_StatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
		{
			switch (newStatus)
			{
				case PlayableStatus.Stopped:
					// Both members below cast Settings without a null check, so they are meant to
					// be called while the playable is playing.
					Settings = null;
					break;
				case PlayableStatus.Playing:
					EnsureSettings(()=>{});
					break;

			}
		}

		public override bool CanParticipateInTransition
		{
			get { return false; }
		}

		public override string PlayableName
		{
			get { return "WebPage"; }
		}

		public Uri GetWebPageUri()
		{
			var playableSettings = Settings as WebPagePlayableSettings;
			if(playableSettings.AssociatedFiles.Count() == 0)
				return playableSettings.Source;
			
			// Example: media path \sites\news\index.xml with source page.html gives folder
			// sites\news after trimming, and the relative URI sites\news\page.html.
			var filePath = Path.GetDirectoryName(PlaylistItem.MediaFile.Path).TrimStart('\\');
			return new Uri(Path.Combine(filePath.TrimStart('/'), (Settings as WebPagePlayableSettings).Source.OriginalString), UriKind.Relative);
		}

		public string DummyContentDescription
		{
			get
			{
				// Returns the source text, or an empty string when no source is set.
				if ((Settings as WebPagePlayableSettings).Source == null)
					return String.Empty;
				return (Settings as WebPagePlayableSettings).Source.OriginalString;
			}
		}
	}
}
