/*
 * Loads RSS or Atom through SyndicationFeed and maps it to a Feed, taking each item's description
 * from plain-text content, or from its summary when that is empty. Any exception while loading
 * returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;

namespace QuaraFen.Shared.Playable
{
    public class SyndicationFeedParser : IFeedParser
    {
        public bool CanParse(string xmlContent)
        {
            return true;
        }

        public Feed? GetFeed(string xmlContent)
        {
            StringReader stringReader = new StringReader(xmlContent);
            
            XmlReader reader = XmlReader.Create(stringReader);
            try
            {
                SyndicationFeed MetaVerseFeed = SyndicationFeed.Load(reader);
                // Select is deferred: the item lambda runs when Items is enumerated, after GetFeed
                // has returned and outside this try block. Url comes from BaseUri, so it is null
                // unless the feed sets a base URI.
                return new Feed
                {
                    Title = MetaVerseFeed.Title.Text,
                    Url = MetaVerseFeed.BaseUri != null ? MetaVerseFeed.BaseUri.OriginalString : null,
                    Items = MetaVerseFeed.Items.Select(item =>
                    {
                        var description = String.Empty;

                        // Only content of type text is read; html or xhtml content leaves the
                        // description empty, so the summary is used.
                        if ((item.Content != null) && (item.Content.Type == "text"))
                        {
                            description = (item.Content as TextSyndicationContent).Text;
                        }

                        if (String.IsNullOrEmpty(description) && item.Summary != null)
                        {
                            description = item.Summary.Text;
                        }

                        return new FeedItem
                        {
                            Url = item.BaseUri != null ? item.BaseUri.OriginalString : null,
                            Title = item.Title != null ? item.Title.Text : String.Empty,
                            PublishedDate = item.PublishDate,
                            Description = description
                        };
                    })
                };
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
