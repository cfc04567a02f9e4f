using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Media;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>The view of a picture: the item's file, read through the file stream provider.</summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Picture")]
    public class PicturePlayableView : MediaPlayableView
    {
        private readonly IFileStreamProvider fileStreamProvider;
        private readonly Image image = new Image { Stretch = Stretch.Uniform };

        [ImportingConstructor]
        public PicturePlayableView(IUnityContainer container)
        {
            fileStreamProvider = container.Resolve<IFileStreamProvider>();
            LayoutRoot.Children.Add(image);
        }

        protected override void Load()
        {
            fileStreamProvider.TryProvide(Playable.PlaylistItem.MediaFile.Path,
                stream =>
                {
                    image.Source = PlayableViewHelper.LoadImage(stream);
                    Playable.SetPreloaded();
                },
                error => Fail(BroadcastErrorCode.FileNotFound, error.Message));
        }
    }
}
