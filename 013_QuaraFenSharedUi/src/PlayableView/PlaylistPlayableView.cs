using System.ComponentModel.Composition;
using System.Windows.Controls;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// The view of a playlist (a channel of a campaign, or the broadcast itself): its items' views
    /// lie on top of each other, each showing while its item plays.
    /// </summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Playlist")]
    public class PlaylistPlayableView : UserControl, IPlayableView
    {
        private readonly Grid layoutRoot = new Grid();

        public PlaylistPlayableView()
        {
            Content = layoutRoot;
        }

        public IPlayable Playable { get; set; }

        public UIElementCollection UIElementCollection
        {
            get { return layoutRoot.Children; }
        }
    }
}
