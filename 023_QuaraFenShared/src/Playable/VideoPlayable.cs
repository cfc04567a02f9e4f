/*
 * Video playable that reports a fixed name and raises a change notification for Volume after the
 * base setter stores the value.
 */
using System.ComponentModel.Composition;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Playable
{
	[Export(typeof(IPlayable))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMetadata("Name", "Video")]
	public class VideoPlayable : PlayableBase
	{
		[ImportingConstructor]
		public VideoPlayable(IUnityContainer container) : base(container) { }

		public override string PlayableName
		{
			get { return "Video"; }
		}

		/// <summary>
		/// Overridden only to add the notification; the value itself is still held by the base
		/// class.
		/// </summary>
		public override double Volume
		{
			get { return base.Volume; }
			set
			{
				base.Volume = value;
				OnPropertyChanged("Volume");
			}
		}
	}
}
