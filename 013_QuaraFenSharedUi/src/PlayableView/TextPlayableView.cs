using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Ui.Helper;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// The view of a text: its rich text (a XAML section, on one line where the playable says so)
    /// in a marquee that scrolls in the playable's direction.
    /// </summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Text")]
    public class TextPlayableView : MediaPlayableView
    {
        private MarqueeControl.MarqueeControl marquee;

        protected override void Load()
        {
            var text = (TextPlayable)Playable;
            string xaml = text.RemoveNewLines ? RichTextBoxHelper.RemoveNewLines(text.Text) : text.Text;
            var document = new FlowDocument();
            if (!string.IsNullOrEmpty(xaml))
                document.Blocks.Add((Block)XamlReader.Parse(xaml));

            marquee = new MarqueeControl.MarqueeControl(text.ScrollDirection);
            marquee.MarqueeContent = new UserControl { Content = new RichTextBox(document) { IsReadOnly = true, BorderThickness = new System.Windows.Thickness(0) } };
            LayoutRoot.Children.Clear();
            LayoutRoot.Children.Add(marquee);
            Playable.SetPreloaded();
        }

        protected override void Play()
        {
            marquee.Play();
        }

        protected override void Pause()
        {
            marquee.Pause();
        }

        protected override void Stop()
        {
            if (marquee != null)
                marquee.Stop();
        }
    }
}
