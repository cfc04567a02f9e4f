namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Interface to define an parser of feeds.
    /// </summary>
    public interface IFeedParser
    {
        /// <summary>
        /// Indicates whether can parse the content following a specific feed parser.
        /// </summary>
        /// <param name="xmlContent">The textual xml content.</param>
        /// <returns>True if the content can be processed with the feed parser.</returns>
        bool CanParse(string xmlContent);
        /// <summary>
        /// Gets the feed if can be parsed.
        /// </summary>
        /// <param name="xmlContent">The textual xml content.</param>
        /// <returns>A description object of the feed.</returns>
        Feed? GetFeed(string xmlContent);
    }
}
