using System.ComponentModel.Composition;
using System.Windows.Controls;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// The view of a news feed: the feed's script builds its controls into this view's grid (the
    /// playable's UI container) and reports the playable preloaded when done.
    /// </summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "RssNews")]
    public class RssNewsPlayableView : MediaPlayableView
    {
        protected override void Load()
        {
            var news = (RssNewsPlayable)Playable;
            news.UIContainer = LayoutRoot.Children;
            news.FetchFeedUIControlFromScript(loaded =>
            {
                if (!loaded)
                    news.SetPreloaded();
            });
        }
    }
}
