/*
 * Shows a campaign playable as a canvas of child playlist views, and is exported through MEF under
 * the "Campaign" playable name. Setting Playable sizes LayoutRoot from the campaign's first layout
 * and hooks LayoutUpdated. On every layout pass, each PlaylistPlayableView child is then placed at
 * the section of the channel that its playable is mapped to in the campaign's ChannelMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Composite.Events;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared.Ui.PlayableView
{
	[Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Campaign")]
	public partial class CampaignPlayableView : UserControl, IPlayableView
	{
		#region Private Variables
#pragma warning disable 0414
		IEventAggregator eventAggregator;
#pragma warning restore 0414
		CampaignPlayable campaignPlayable;
		IPlayableViewTransitionEffectInfo playableViewTransitionEffectInfo;

		/// <summary>
		/// Defaults to true
		/// </summary>
		bool scaleMargins = true;
		#endregion


		#region Constructor
		/// <summary>
		/// Initializes a new instance of the CampaignPlayableView class.
		/// </summary>
		[ImportingConstructor]
		public CampaignPlayableView( IUnityContainer container )
		{
			InitializeComponent();
			eventAggregator = container.Resolve<IEventAggregator>();
		}
		#endregion


		#region IPlaylistView Implementation

		public void OnPlayableStatusChanged( PlayableStatus oldStatus, PlayableStatus newStatus)
		{
		}

		private void UpdateLayoutFromPlayable()
		{
			// Only the first layout's size is used, and Layouts must hold at least one entry or
			// First throws.
			LayoutRoot.Width = campaignPlayable.CampaignData.Campaign.Layouts.First().Width;
			LayoutRoot.Height = campaignPlayable.CampaignData.Campaign.Layouts.First().Height;
			// Positions are applied on each layout pass rather than once, so children added later
			// through UIElementCollection are placed as well.
			LayoutRoot.LayoutUpdated += new EventHandler( LayoutRoot_LayoutUpdated );
		}

		private void LayoutRoot_LayoutUpdated( object sender, EventArgs e )
		{
			foreach( var element in LayoutRoot.Children )
			{
				var view = element as PlaylistPlayableView;
				if( view != null )
				{
					// Finds the channel mapped to this view's playable. First throws if no entry
					// matches, and with duplicates the first entry's section wins.
					var section = campaignPlayable.CampaignData.ChannelMap.First( v => v.Value == view.Playable ).Key.Section;
					view.HorizontalAlignment = HorizontalAlignment.Left;
					view.VerticalAlignment = VerticalAlignment.Top;
					// With Left/Top alignment and Canvas offsets, a section at (100, 50) sized
					// 640x360 puts the view exactly in that rectangle.
					Canvas.SetLeft( view, section.X );
					Canvas.SetTop( view, section.Y );
					view.Width = section.Width;
					view.Height = section.Height;
				}
			}
		}

		public IDictionary<Channel, IPlayable> GetChannelMap()
		{
			return campaignPlayable.CampaignData.ChannelMap;
		}
		

		public IPlayable Playable
		{
			get
			{
				return campaignPlayable;
			}
			set
			{
				// The cast throws for any playable that is not a CampaignPlayable, before the
				// layout is touched.
				campaignPlayable = (CampaignPlayable)value;
				UpdateLayoutFromPlayable();
			}
		}

		public UIElementCollection UIElementCollection
		{
			get
			{
				return LayoutRoot.Children;
			}
		}

		public double ScaleFactor { get; set; }

		public Action<IPlayableView, IPlayable, TimeSpan> OnShow { get; set; }

		public IPlayableViewTransitionEffectInfo PlayableViewTransitionEffectInfo
		{
			get { return playableViewTransitionEffectInfo; }
			set
			{
				// The previous transition info is disposed when it is replaced, so the view owns
				// whatever is assigned here.
				if( playableViewTransitionEffectInfo != null )
					playableViewTransitionEffectInfo.Dispose();
				playableViewTransitionEffectInfo = value;
			}
		}

		public bool ScaleMargins
		{
			get { return scaleMargins; }
			set { scaleMargins = value; }
		}
		public Size TargetSize
		{
			get;
			set;
		}
		
		public bool ApplyPreviewScale
		{
			// Preview scaling is always reported off, and assignments are ignored.
			get { return false; }
			set {  }
		}

		#endregion
	}
}
