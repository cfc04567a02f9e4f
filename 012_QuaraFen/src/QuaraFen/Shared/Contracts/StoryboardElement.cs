using System;
using System.Collections.Generic;
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Represents a playable's playback plan element. It contains information about the playable's position inside
    ///     total preview, the playable itself and the sub-parts when the current playable is an playlist.
    /// </summary>
    public class StoryboardElement
    {
        #region Properties and fields
        /// <summary>
        ///     The playlist item that this element is based on.
        /// </summary>
        public PlaylistItem Item;

        /// <summary>
        ///     The offset of the element relative to the start time of the timeline.
        /// </summary>
        public TimeSpan TimeOffset;

        /// <summary>
        ///     Represents the start time of the element inside the timeline.
        /// </summary>
        public TimeSpan StartTimeSpan;

        /// <summary>
        ///     The time span of this element in seconds. This is the duration of the item (natural length).
        /// </summary>
        public TimeSpan Duration;

        /// <summary>
        ///     The parts in this element's timespan, if available.
        /// </summary>
        public List<StoryboardElement> Parts;

        /// <summary>
        ///     A link to the root element.
        /// </summary>
        public StoryboardElement RootElement;

        /// <summary>
        /// Free slot for caller data; this contract never reads it.
        /// </summary>
        public object Tag;

        /// <summary>
        /// Marks the element as removed without taking it out of its parent's Parts list.
        /// </summary>
        public bool Deleted;

        public string PlayableName;

        public string Name;
        #endregion
    }
}
