/*
 * Builds playable objects from playlists, playlist items and campaigns, using playable and
 * settings plugins that MEF discovers among the DLLs in the working directory. The constructor
 * composes those plugins once, which fills the two import lists that every later lookup reads.
 * Each source is first turned into a StoryboardElement that holds its timing and kind name. A kind
 * name selects a playable export, either directly or through a settings export that redirects it
 * to another playable name. Campaigns nest: each channel's playlist becomes a "Playlist" playable
 * whose Tag holds its child playables, ordered by start time.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using Microsoft.Practices.Composite.Presentation.Regions;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Playable;

namespace QuaraFen.Shared.Services.Playables
{
    public class PlayableFactory : IPlayableFactory
    {
        /// <summary>
        /// Unity container supplied by the caller; ComposeParts exports it into MEF so parts
        /// importing IUnityContainer receive this instance.
        /// </summary>
        private IUnityContainer container;

        public PlayableFactory(IUnityContainer container)
        {
            this.container = container;
            // Composition must run here, before any Create call, because the import lists are only
            // filled by ComposeParts.
            ComposeParts();
        }

        /// <summary>
        /// Each export factory yields a new playable per CreateExport; its metadata Name is matched
        /// against a storyboard element's PlayableName, possibly after redirection through a
        /// settings export.
        /// </summary>
        [ImportMany]
        public List<ExportFactory<IPlayable, IPlayableMetadata>> AvailablePlayables { get; set; }

        /// <summary>
        /// Settings exports are matched by PlayableSettingsName; their PlayableName redirects a
        /// kind to a playable, and their FileExtensions feed GetPlayableSettingsFileExtensions.
        /// </summary>
        [ImportMany]
        public List<ExportFactory<IPlayableSettings, IPlayableSettingsMetadata>> AvailablePlayableSettings { get; set; }

        /// <summary>
        /// The playlist becomes a "Playlist" element holding its child playables; the playable
        /// chosen for that name is treated as a PlaylistPlayable so the playlist index can be
        /// stored on it.
        /// </summary>
        public IPlayable Create(Playlist playList, TimeSpan startTimeOffset)
        {
            StoryboardElement element = CreateStoryboardElementFromPlayList(playList, startTimeOffset);
            IPlayable playable = CreatePlayableFromStoryboardElement(element);

            (playable as PlaylistPlayable).PlaylistIdx = playList.Idx;

            return playable;
        }

        /// <summary>
        /// An item of kind "Playlist" yields no element, so once plugins are composed this call
        /// throws ArgumentNullException for it.
        /// </summary>
        public IPlayable Create(PlaylistItem playlistItem, TimeSpan startTimeOffset)
        {
            StoryboardElement element = CreateStoryboardElementFromPlaylistItem(playlistItem, startTimeOffset);
            return CreatePlayableFromStoryboardElement(element);
        }

        /// <summary>
        /// Takes the first settings export whose name matches and returns a new instance, or null
        /// when no name matches.
        /// </summary>
        public IPlayableSettings CreatePlaybleSettings(string playableSettingsName)
        {
            var factory = AvailablePlayableSettings
                .Where(e => e.Metadata.PlayableSettingsName == playableSettingsName)
                .FirstOrDefault();

            if (factory != null)
                using (var export = factory.CreateExport())
                    return export.Value;

            return null;
        }

        /// <summary>
        /// Falls back to ".*", a pattern for any extension, when no settings export has the given
        /// name.
        /// </summary>
        public IEnumerable<string> GetPlayableSettingsFileExtensions(string playableSettingsName)
        {
            var factory = AvailablePlayableSettings
                .Where(p => p.Metadata.PlayableSettingsName == playableSettingsName)
                .FirstOrDefault();

            if (factory == null)
                return new[] { ".*" };

            return factory.Metadata.FileExtensions;
        }

        private void ComposeParts()
        {
            // Scans the working directory, not the application folder, so plugins are found only
            // when the process starts in the folder that holds them. A DirectoryCatalog fails as a
            // whole when one type can't load (WPF views under Mono): each type that MEF can read
            // is taken alone.
            var catalog = new AggregateCatalog();
            foreach (var file in Directory.GetFiles(".", "*.dll"))
            {
                Type[] types;
                // A partly loadable assembly still gives its loadable types (the failed ones are
                // null in e.Types); a file that is not a .NET assembly, such as a native DLL, is
                // skipped.
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (BadImageFormatException) { continue; }
                foreach (var type in types)
                {
                    try
                    {
                        // A type with no MEF exports or imports gives no useful part and is not
                        // added; load failures from missing dependencies only drop that one type.
                        var part = new TypeCatalog(type);
                        // Reading the part's exports and imports here drops a type whose members can't load (a WPF view's).
                        if (part.Parts.Any(p => p.ExportDefinitions.Any() | p.ImportDefinitions.Any()))
                            catalog.Catalogs.Add(part);
                    }
                    catch (FileNotFoundException) { }
                    catch (TypeLoadException) { }
                }
            }
            // This local MEF container shadows the Unity container field.
            var container = new CompositionContainer(catalog);

            CompositionBatch batch = new CompositionBatch();
            batch.AddExportedValue<IUnityContainer>(this.container);

            // The batch is composed first so the IUnityContainer export exists before ComposeParts
            // satisfies the imports of this factory and of the Unity container object.
            container.Compose(batch);
            container.ComposeParts(this, this.container);
        }

        private IPlayable CreatePlayableFromStoryboardElement(StoryboardElement element)
        {
            // Returns null when composition left the playable list unset.
            if (AvailablePlayables == null)
                return null;

            if (element == null)
                throw new ArgumentNullException("element");

            var itemKind = element.PlayableName;

            // Example: a kind "A" that matches a settings export named "A" whose PlayableName is
            // "B" selects the playable export named "B"; with no settings match, "A" is looked up
            // directly.
            var playableSettings = AvailablePlayableSettings
                .Where(e => e.Metadata.PlayableSettingsName == itemKind)
                .FirstOrDefault();

            string compareName;

            if (playableSettings == null)
                compareName = itemKind;
            else
                compareName = playableSettings.Metadata.PlayableName;

            var factory = AvailablePlayables
                .Where(e => e.Metadata.Name == compareName)
                .FirstOrDefault();

            // An unknown kind gives null instead of an exception.
            if (factory == null)
                return null;

            // A new playable instance is created and bound to the element before it is returned.
            using (var export = factory.CreateExport())
            {
                var playable = export.Value;
                playable.StoryboardElement = element;

                return playable;
            }
        }

        /// <summary>
        /// Items that give no element are skipped, and the rest are ordered by absolute start time;
        /// an entry is null where no playable export matches its kind.
        /// </summary>
        private List<IPlayable> CreatePlayablesFromPlayList(Playlist playList, TimeSpan startTimeOffset)
        {
            var elements = new List<StoryboardElement>();
            foreach (var playlistItem in playList.PlaylistItems)
            {
                var storyboardElement = CreateStoryboardElementFromPlaylistItem(playlistItem, startTimeOffset);
                if (storyboardElement != null)
                    elements.Add(storyboardElement);
            }

            return elements
                .OrderBy(e => e.StartTimeSpan)
                .Select(e => CreatePlayableFromStoryboardElement(e))
                .ToList();
        }

        private StoryboardElement CreateStoryboardElementFromCampaign(Campaign campaign, TemporalCondition startCondition, TemporalCondition endCondition, TimeSpan startTimeOffset)
        {
            // For each channel, create a playlist playable from the channel's playlist
            // and add it to the channel map using the channel as key

            var channelMap = new Dictionary<Channel, IPlayable>();
            // Tracks the latest end over all channels, which becomes the campaign's end.
            double totalDurationInSeconds = 0;
            Layout firstLayout = campaign.Layouts.FirstOrDefault();
            foreach (var channel in campaign.Channels)
            {
                var playlist = channel.Playlist;
                var playables = CreatePlayablesFromPlayList(playlist, startTimeOffset);

                double channelDurationInSeconds = 0;
                if (playables.Any())
                    channelDurationInSeconds = playables.Max(
                        e => e.StartTimeSpan.TotalSeconds + e.Duration.TotalSeconds);

                var playableElement = new StoryboardElement();
                playableElement.Name = playlist.Name;
                playableElement.Tag = playables;
                playableElement.StartTimeSpan = startTimeOffset;
                // Duration is the end minus the offset, so offset 5s with end 25s gives 20s; an
                // empty playlist gives a duration of minus the offset.
                playableElement.Duration = TimeSpan.FromSeconds(channelDurationInSeconds) - startTimeOffset;
                playableElement.PlayableName = "Playlist";

                totalDurationInSeconds = Math.Max(totalDurationInSeconds, channelDurationInSeconds);

                var channelPlayable = CreatePlayableFromStoryboardElement(playableElement);
                // Dictionary.Add throws if the same channel appears twice.
                channelMap.Add(channel, channelPlayable);
            }


            return new StoryboardElement()
            {
                Tag = new CampaignPlayable.Data
                {
                    Campaign = campaign,
                    StartCondition = startCondition,
                    EndCondition = endCondition,
                    ChannelMap = channelMap
                },
                Name = campaign.Name,
                StartTimeSpan = startTimeOffset,
                Duration = TimeSpan.FromSeconds(totalDurationInSeconds) - startTimeOffset,
                PlayableName = "Campaign"
            };
        }

        /// <summary>
        /// Same end and duration calculation as for each campaign channel, applied to a single
        /// playlist.
        /// </summary>
        private StoryboardElement CreateStoryboardElementFromPlayList(Playlist playList, TimeSpan startTimeOffset)
        {
            var playables = CreatePlayablesFromPlayList(playList, startTimeOffset);

            double channelDurationInSeconds = 0;
            if (playables.Any())
                channelDurationInSeconds = playables.Max(
                    e => e.StartTimeSpan.TotalSeconds + e.Duration.TotalSeconds);

            return new StoryboardElement()
            {
                Name = playList.Name,
                Tag = playables,
                StartTimeSpan = startTimeOffset,
                Duration = TimeSpan.FromSeconds(channelDurationInSeconds) - startTimeOffset,
                PlayableName = "Playlist"
            };
        }

        private StoryboardElement CreateStoryboardElementFromPlaylistItem(PlaylistItem item, TimeSpan startTimeOffset)
        {
            StoryboardElement element = null;
            

            // Dispatches on the item kind: "Campaign" builds a nested element, "Playlist" builds
            // none, and any other kind becomes a leaf element whose PlayableName is that kind.
            if (item.ItemKind == "Campaign")
            {
                var startCondition = item.StartCondition;
                var endCondition = item.EndCondition;
                TimeSpan startTimeOffsetCopy = startTimeOffset;

                if (startCondition.OffsetInSeconds != null)
                    startTimeOffsetCopy += TimeSpan.FromSeconds(startCondition.OffsetInSeconds.Value);

                element = CreateStoryboardElementFromCampaign(item.CampaignItem, startCondition, endCondition, startTimeOffset);
                
            }
            else if (item.ItemKind == "Playlist")
            {
                ;
            }
            else
            {
                // Both offsets are relative to startTimeOffset and must be set, or .Value throws;
                // offset 10s, start 2 and end 7 give a start of 12s and a duration of 5s.
                var startTime = startTimeOffset + TimeSpan.FromSeconds(item.StartCondition.OffsetInSeconds.Value);
                var endTime = startTimeOffset + TimeSpan.FromSeconds(item.EndCondition.OffsetInSeconds.Value);

                element = new StoryboardElement
                {
                    Name = item.Name,
                    TimeOffset = TimeSpan.Zero,
                    Parts = null,
                    RootElement = null,
                    StartTimeSpan = startTime,
                    Duration = endTime - startTime,
                    PlayableName = item.ItemKind
                };
            }

            if (element == null)
                return null;

            // Every element that is returned keeps a link to its source item.
            element.Item = item;
            return element;
        }
    }
}
