/*
 * Settings for the Pdf playable, exported for .pdf files; they hold no values of their own and
 * mark the playable as needing a local web server and as not previewable in a browser.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Runtime.Serialization;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
    [Export(typeof (IPlayableSettings))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMetadata("FileExtensions", new[] {".pdf"})]
    [ExportMetadata("PlayableName", "Pdf")]
    [ExportMetadata("PlayableSettingsName", "Pdf")]
    [ExportMetadata("NeedsSettingsToCreate", false)]
    [DataContract()]
    public class PdfPlayableSettings : PlayableSettingsBase
    {

        public PdfPlayableSettings()
        {
            Init();
        }

        private void Init()
        {
        }

        public override void ResetToDefaultValues()
        {
            Init();
        }

        public override string PlayableName
        {
            get { return "Pdf"; }
            // The setter ignores the value, so the name stays Pdf even after deserialisation reads
            // a different one.
            set { }
        }

        public override string PlayableSettingsName
        {
            get { return "Pdf"; }
            set { }
        }

        public override bool RequiresLocalWebServer
        {
            // Serialised through the base DataMember, which is the element PlayableSettingsHelper
            // reads to decide that a web browser is required.
            get { return true; }
        }

        public override bool CanBePreviewedInBrowser
        {
            get { return false; }
        }
    }
}
