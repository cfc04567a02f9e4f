using System.Collections.Generic;

namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Value type, so the parsers can return Feed? and use null for failure; Items may be null on a
    /// default instance.
    /// </summary>
    public struct Feed
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public IEnumerable<FeedItem> Items { get; set; }
    }
}
