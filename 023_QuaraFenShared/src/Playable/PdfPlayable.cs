/*
 * Plays a PDF by having a web-browser host load a container page, with the document reached
 * through a URI built from the current broadcast data folder and the item's media path. Settings
 * are replaced with fresh PdfPlayableSettings each time the playable enters Preloading, and the
 * playable is kept out of transitions.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
    [Export(typeof(IPlayable))]
    [ExportMetadata("Name", "Pdf")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PdfPlayable : PlayableBase, IWebBrowserBasedPlayable
    {
        private IBroadcastChangeTracker changeTracker;
        private IQuaraFenConfiguration configuration;

        [ImportingConstructor]
        public PdfPlayable(IUnityContainer container) : base(container)
        {
            configuration = container.Resolve<IQuaraFenConfiguration>();
            changeTracker = container.Resolve<IBroadcastChangeTracker>();

            this.StatusChanged += PdfPlayable_StatusChanged;
        }

        void PdfPlayable_StatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
        {
            switch (newStatus)
            {
                case PlayableStatus.Preloading:

                    // Any settings assigned before this point are replaced, so every preload
                    // starts from new Pdf defaults.
                    this.Settings = new PdfPlayableSettings();

                    this.EnsureSettings(() =>
                        {
                        });
                    break;
            }
        }

        public Uri GetWebPageUri()
        {
            // Leading slashes are trimmed because Path.Combine returns the second argument
            // unchanged when it is rooted: with data path C:\data and media path /docs/a.pdf, the
            // result becomes C:\data\docs/a.pdf rather than /docs/a.pdf.
            return new Uri(Path.Combine(changeTracker.CurrentBroadcastDataPath, PlaylistItem.MediaFile.Path.TrimStart(new[] { '/' })));
        }

        public override string PlayableName
        {
            get { return "Pdf"; }
        }

        public string DocumentContainerPageName
        {
            get { return "PdfView.html"; }
        }

        public string DummyContentDescription
        {
            get { return Path.GetFileName(this.PlaylistItem.MediaFile.Path); }
        }

        #region PlayableBase Overrides

        public override bool CanParticipateInTransition
        {
            get { return false; }
        }

        #endregion PlayableBase Overrides
    }
}
