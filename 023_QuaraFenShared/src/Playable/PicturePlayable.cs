/*
 * Plays still images under the name Picture, giving each instance its own PicturePlayableSettings
 * at construction, so default fill behaviour applies until other settings are assigned.
 */
using System.ComponentModel.Composition;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Playable
{
    [Export(typeof(IPlayable))]
    [ExportMetadata("Name", "Picture")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PicturePlayable : PlayableBase
    {
        [ImportingConstructor]
        public PicturePlayable(IUnityContainer container) : base(container)
        {

            this.Settings = new PicturePlayableSettings();
        }

        public override string PlayableName
        {
            get { return "Picture"; }
        }
    }
}
