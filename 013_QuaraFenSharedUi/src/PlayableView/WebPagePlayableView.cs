using System;
using System.ComponentModel.Composition;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>The view of a web page: the page's address in a pooled browser.</summary>
    [Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "WebPage")]
    public class WebPagePlayableView : WebBrowserBasedPlayableView
    {
        [ImportingConstructor]
        public WebPagePlayableView(IUnityContainer container) :
            base(container, container.Resolve<IQuaraFenConfiguration>())
        {
        }

        protected override string DocumentContainerPageName
        {
            get { return null; }
        }

        protected override Uri DocumentUri
        {
            get { return ((WebPagePlayable)Playable).GetWebPageUri(); }
        }

        protected override bool UseBrowserBrush
        {
            get { return false; }
        }
    }
}
