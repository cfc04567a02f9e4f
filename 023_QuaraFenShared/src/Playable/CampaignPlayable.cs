/*
 * Represents a campaign as a scheduling playable whose children are the playables mapped to its
 * channels. Assigning StoryboardElement reads a Data object from the element's Tag and builds the
 * child list from its channel map. When the status later moves to Preloading, children still at
 * Constructed are preloaded before the preload state is checked. Play and Stop publish
 * CampaignVisibilityChangedEvent through the event aggregator so listeners can show or hide the
 * campaign. Width and Height come from its first layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;

namespace QuaraFen.Shared.Playable
{
    [Export(typeof (IPlayable))]
    [ExportMetadata("Name", "Campaign")]
    [ExportMetadata("FileExtensions", null)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CampaignPlayable : SchedulingPlayableBase
    {
        /// <summary>
        /// Set only by the StoryboardElement setter, so Width and Height throw
        /// NullReferenceException if they are read before that setter runs.
        /// </summary>
        public Data CampaignData;
        private IEventAggregator eventAggregator;

        [ImportingConstructor]
        public CampaignPlayable(IUnityContainer container) : base(container, container.Resolve<IDispatchTaskScheduler>())
        {
            StatusChanged += OnStatusChanged;
            eventAggregator = container.Resolve<IEventAggregator>();
        }

        public override void Play()
        {
            base.Play();
            eventAggregator.GetEvent<CampaignVisibilityChangedEvent>().Publish(
                new CampaignVisibilityChangedEventArgument()
                    {
                        IsVisible = true,
                        Campaign = this
                    });
        }

        public override void Stop()
        {
            // Read before base.Stop runs, so the check sees the desired status as it stood when
            // Stop was called; the hidden notice is published only for Finished or Pending.
            bool campaignEnded = DesiredStatus == PlayableStatus.Finished || DesiredStatus == PlayableStatus.Pending;
            base.Stop();
            if (campaignEnded)
            {
                eventAggregator.GetEvent<CampaignVisibilityChangedEvent>().Publish(
                    new CampaignVisibilityChangedEventArgument()
                        {
                            IsVisible = false,
                            Campaign = this
                        });
            }
        }

        private void OnStatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
        {
            if (newStatus == PlayableStatus.Preloading)
            {
                PreloadingInternal();
                return;
            }

            // Forces a full garbage collection each time the campaign returns to Constructed.
            if (newStatus == PlayableStatus.Constructed)
                GC.Collect();

        }

        private void PreloadingInternal()
        {
            // With no children the campaign marks itself preloaded directly; children whose
            // desired status is already past Constructed are not asked to preload.
            if (ChildPlayables.Count == 0)
            {
                SetPreloaded();
            }

            foreach (IPlayable child in ChildPlayables)
            {
                if (child.DesiredStatus == PlayableStatus.Constructed)
                    child.Preload();
            }

            CheckPreloadState();
        }

        public override string PlayableName
        {
            get { return "Campaign"; }
        }

        public override StoryboardElement StoryboardElement
        {
            get { return base.StoryboardElement; }
            set
            {
                // Tag must hold a CampaignPlayable.Data, otherwise the cast throws
                // InvalidCastException; CampaignData and ChildPlayables are both set before the
                // base setter receives the element.
                CampaignData = (CampaignPlayable.Data)value.Tag;
                ChildPlayables = CampaignData.ChannelMap.Select(k => k.Value).ToList();
                base.StoryboardElement = value;
            }
        }

        public int Width
        {
            get
            {
                {
                    {
                        {
                            // First() throws InvalidOperationException when the campaign has no
                            // layouts.
                            return CampaignData.Campaign.Layouts.First().Width;
                        }
                    }
                }
            }
        }

        public int Height
        {
            get
            {
                {
                    {
                        {
                            return CampaignData.Campaign.Layouts.First().Height;
                        }
                    }
                }
            }
        }

        public class Data
        {
            public Campaign Campaign;
            public TemporalCondition StartCondition;
            public TemporalCondition EndCondition;
            public Dictionary<Channel, IPlayable> ChannelMap;
        }
    }
}
