/*
 * Tries SyndicationFeedParser, AtomParser and RssParser in that order and returns the first
 * non-null Feed, or null when none succeeds.
 */
using System.Collections.Generic;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Playable.Rss
{
    public class FeedParser : IFeedParser
    {
        private List<IFeedParser> parsers;

        [Log]
        public FeedParser()
        {
            parsers = new List<IFeedParser>();
            AddParsers();
        }

        private void AddParsers()
        {
            // Order matters: SyndicationFeedParser always reports that it can parse, so it runs
            // first on every input, and the XML-based parsers run only when it returns null.
            parsers.Add(new SyndicationFeedParser());
            parsers.Add(new AtomParser());
            parsers.Add(new RssParser());
        }

        #region IFeedParser Members

        public Feed? GetFeed(string xmlContent)
        {
            foreach (var feedParser in parsers)
            {
                if (feedParser.CanParse(xmlContent))
                {
                    var feed = feedParser.GetFeed(xmlContent);
                    if (feed != null)
                        return feed;
                }
            }
            return null;
        }

        public bool CanParse(string xmlContent)
        {
            return true;
        }

        #endregion
    }
}
