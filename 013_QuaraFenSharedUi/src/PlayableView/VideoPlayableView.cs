using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// The view of a video: a media element opened (paused) from the broadcast's data folder when
    /// the playable preloads, at the playable's volume.
    /// </summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Video")]
    public class VideoPlayableView : MediaPlayableView
    {
        private readonly IBroadcastChangeTracker broadcastChangeTracker;
        private readonly MediaElement media = new MediaElement { LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Manual };

        [ImportingConstructor]
        public VideoPlayableView(IUnityContainer container)
        {
            broadcastChangeTracker = container.Resolve<IBroadcastChangeTracker>();
            media.MediaOpened += (s, e) => Playable.SetPreloaded();
            media.MediaFailed += (s, e) => Fail(BroadcastErrorCode.ErrorOpeningFile, e.ErrorException.Message);
            LayoutRoot.Children.Add(media);
        }

        protected override void Load()
        {
            string path = Playable.PlaylistItem.MediaFile.Path;
            media.Volume = Playable.Volume;
            media.Source = new Uri(Path.Combine(broadcastChangeTracker.CurrentBroadcastDataPath ?? "", path.TrimStart('/', '\\')), UriKind.RelativeOrAbsolute);
            media.Pause();
        }

        protected override void Play()
        {
            media.Position = Playable.Position;
            media.Play();
        }

        protected override void Pause()
        {
            media.Pause();
        }

        protected override void Stop()
        {
            media.Stop();
            media.Source = null;
        }
    }
}
