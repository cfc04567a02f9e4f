using System;
using System.Collections.Generic;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     A node of the playback tree: a playlist, a campaign or a media item with its status machine.
    /// </summary>
    public interface IPlayable
    {
        PlayableStatus CurrentStatus { get; }

        PlayableStatus DesiredStatus { get; set; }

        event StatusChangedEventHandler StatusChanged;

        event BeginPreloadingEventhandler BeginPreloading;

        void Preload();

        void Play();

        void Preview();

        void Pause();

        void Stop();

        void SetPreloaded();

        TimeSpan Position { get; set; }

        TimeSpan StartTimeSpan { get; }

        TimeSpan Duration { get; }

        TimeSpan TimeOffset { get; }

        IPlayable ParentPlayable { get; }

        List<IPlayable> ChildPlayables { get; }

        PlaylistItem PlaylistItem { get; }

        StoryboardElement StoryboardElement { get; set; }

        IPlayableSettings Settings { get; set; }

        double Volume { get; set; }

        string PlayableName { get; }

        Error LastError { get; set; }

        bool CanParticipateInTransition { get; }
    }

    public delegate void StatusChangedEventHandler(PlayableStatus oldStatus, PlayableStatus newStatus);
}
