using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>What the playable views share: the size of their section and their item's appearance.</summary>
    public static class PlayableViewHelper
    {
        /// <summary>
        /// The size of the section the view shows in: that of the playlist view around it, which
        /// the campaign view sizes to its channel's section; empty until it is laid out.
        /// </summary>
        public static Size GetSectionSize(FrameworkElement view)
        {
            for (var element = view.Parent as FrameworkElement; element != null; element = element.Parent as FrameworkElement)
            {
                if (element is PlaylistPlayableView)
                    return double.IsNaN(element.Width) || double.IsNaN(element.Height) ? Size.Empty : new Size(element.Width, element.Height);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Gives the layout the item's background (its color, then its picture) and the media its
        /// margins, scaled by the view's scale factor where the view scales its margins.
        /// </summary>
        public static void UpdateAppearance(IPlayable playable, Grid layoutRoot, Grid mediaRoot, double scaleFactor, bool scaleMargins, IUnityContainer container)
        {
            var mediaFile = playable.PlaylistItem == null ? null : playable.PlaylistItem.MediaFile;
            if (mediaFile == null)
                return;

            double scale = scaleMargins ? scaleFactor : 1.0;
            mediaRoot.Margin = new Thickness(mediaFile.MarginLeft * scale, mediaFile.MarginTop * scale, mediaFile.MarginRight * scale, mediaFile.MarginBottom * scale);
            if (mediaFile.BackgroundColor != null)
                layoutRoot.Background = new SolidColorBrush(Color.FromArgb(mediaFile.BackgroundColor.A, mediaFile.BackgroundColor.R, mediaFile.BackgroundColor.G, mediaFile.BackgroundColor.B));
            if (!string.IsNullOrEmpty(mediaFile.BackgroundFilePath))
            {
                container.Resolve<IFileStreamProvider>().TryProvide(mediaFile.BackgroundFilePath,
                    stream => layoutRoot.Background = new ImageBrush(LoadImage(stream)),
                    error => { });
            }
        }

        /// <summary>Reads a picture whole, then closes its stream.</summary>
        public static BitmapImage LoadImage(Stream stream)
        {
            using (stream)
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                return image;
            }
        }
    }
}
