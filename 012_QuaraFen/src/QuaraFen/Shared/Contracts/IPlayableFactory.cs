using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Builds the playable tree of a playlist from the exported playables and playable settings.
    /// </summary>
    public interface IPlayableFactory
    {
        List<ExportFactory<IPlayable, IPlayableMetadata>> AvailablePlayables { get; set; }

        List<ExportFactory<IPlayableSettings, IPlayableSettingsMetadata>> AvailablePlayableSettings { get; set; }

        IPlayable Create(Playlist playList, TimeSpan startTimeOffset);

        IPlayable Create(PlaylistItem playlistItem, TimeSpan startTimeOffset);

        IPlayableSettings CreatePlaybleSettings(string playableSettingsName);

        IEnumerable<string> GetPlayableSettingsFileExtensions(string playableSettingsName);
    }

    /// <summary>
    ///     Export metadata of a playable; most exports give only the name.
    /// </summary>
    public interface IPlayableMetadata
    {
        string Name { get; }

        [DefaultValue(null)]
        string[] FileExtensions { get; }
    }

    public interface IPlayableSettingsMetadata
    {
        string PlayableName { get; }

        string PlayableSettingsName { get; }

        string[] FileExtensions { get; }

        bool NeedsSettingsToCreate { get; }
    }
}
