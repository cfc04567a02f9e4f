/*
 * Settings for the Picture playable, exported for .png, .jpg and .jpeg files and serialised as a
 * data contract; the only value of their own is how the image fills its area, Uniform by default.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
    [Export(typeof (IPlayableSettings))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMetadata("FileExtensions", new[] {".png", ".jpg", ".jpeg"})]
    [ExportMetadata("PlayableName", "Picture")]
    [ExportMetadata("PlayableSettingsName", "Picture")]
    [ExportMetadata("NeedsSettingsToCreate", false)]
    [DataContract()]
    public class PicturePlayableSettings : PlayableSettingsBase
    {

        public PicturePlayableSettings()
        {
            Init();
        }

        private void Init()
        {
            // The constructor and ResetToDefaultValues share this step; deserialisation runs
            // neither, so FillBehavior then comes only from the XML.
            FillBehavior = FillBehaviors.Uniform;
        }

        public override void ResetToDefaultValues()
        {
            Init();
        }

        [PlayableSetting(FillBehaviors.Uniform)]
        [DataMember]
        public FillBehaviors FillBehavior { get; set; }

        public override string PlayableName
        {
            get { return "Picture"; }
            // Ignored on write, which keeps the name fixed at Picture.
            set { }
        }

        public override string PlayableSettingsName
        {
            get { return "Picture"; }
            set { }
        }

    }
}
