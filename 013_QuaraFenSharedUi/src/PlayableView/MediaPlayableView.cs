using System.Windows;
using System.Windows.Controls;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// The base of the views that show one playable's media in a grid: they follow the playable's
    /// status (load when it preloads, then play, pause and stop with it) and show only while it
    /// plays, pauses or previews.
    /// </summary>
    public abstract class MediaPlayableView : UserControl, IPlayableView
    {
        private IPlayable playable;
        protected readonly Grid LayoutRoot = new Grid();

        protected MediaPlayableView()
        {
            Content = LayoutRoot;
            Visibility = Visibility.Hidden;
        }

        public IPlayable Playable
        {
            get { return playable; }
            set
            {
                if (playable != null)
                    playable.StatusChanged -= OnPlayableStatusChanged;
                playable = value;
                playable.StatusChanged += OnPlayableStatusChanged;
            }
        }

        public UIElementCollection UIElementCollection
        {
            get { return LayoutRoot.Children; }
        }

        public void OnPlayableStatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
        {
            switch (newStatus)
            {
                case PlayableStatus.Preloading:
                    Load();
                    break;
                case PlayableStatus.Playing:
                case PlayableStatus.Resuming:
                case PlayableStatus.Previewing:
                    Visibility = Visibility.Visible;
                    Play();
                    break;
                case PlayableStatus.Paused:
                    Pause();
                    break;
                case PlayableStatus.Unloaded:
                    Stop();
                    Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>Loads the media and tells the playable when it is preloaded.</summary>
        protected abstract void Load();

        protected virtual void Play()
        {
        }

        protected virtual void Pause()
        {
        }

        protected virtual void Stop()
        {
        }

        /// <summary>Records a failure to show the media on the playable.</summary>
        protected void Fail(BroadcastErrorCode code, string details)
        {
            Playable.LastError = new Error { Code = code, Details = details };
        }
    }
}
