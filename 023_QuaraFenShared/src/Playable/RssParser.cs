/*
 * Reads RSS 2.0 and RDF-based RSS documents into a Feed. GetRssElement finds the rss root or,
 * failing that, the RDF root; GetChannel finds its channel, whose title, link and description fill
 * the Feed. Each item element yields a FeedItem with HTML-decoded text. Names are matched in the
 * default namespace in scope on the element searched, missing elements give empty strings, and
 * exceptions make GetFeed return null.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace QuaraFen.Shared.Playable
{
    public class RssParser : IFeedParser
    {
        private System.Xml.Linq.XNamespace rdfDefaultNamespace;

        private XElement GetChannel(XElement rssElement)
        {
            rdfDefaultNamespace = rssElement.GetDefaultNamespace();
            IEnumerable<XElement> channels = from e in rssElement.Descendants(rdfDefaultNamespace + "channel") select e;
            return channels.First();
        }

        private XElement GetRssElement(string xmlContent)
        {
            XDocument rssDataDoc = XDocument.Parse(xmlContent);

            var items = rssDataDoc.Descendants("rss");

            // An empty result falls back to the RDF root; First below throws when neither root
            // exists, which CanParse turns into false.
            if (items == null || items.Count() == 0)
            {
                items = rssDataDoc.Descendants(XNamespace.Get("http://www.w3.org/1999/02/22-rdf-syntax-ns#") + "RDF");
            }

            return items.First();
        }

        private Feed CreateFeedFromXML(string xmlContent)
        {
            Feed feed = new Feed();
            var rssElement = this.GetRssElement(xmlContent);
            XElement channel = this.GetChannel(rssElement);
            feed.Title = this.GetSingleItemContent(channel, "title");
            feed.Url = this.GetSingleItemContent(channel, "link");
            feed.Description = this.GetSingleItemContent(channel, "description");
            // The RDF root's local name is RDF, which this case-insensitive compare matches. In
            // RDF feeds the items sit beside channel under the root, while in RSS 2.0 they sit
            // inside channel, so the search root is chosen accordingly.
            bool isRssFormatRDF = String.Compare(rssElement.Name.LocalName, "rdf", StringComparison.InvariantCultureIgnoreCase) == 0;
            feed.Items = GetFeedItems(isRssFormatRDF ? rssElement : channel);
            return feed;
        }

        private IEnumerable<FeedItem> GetFeedItems(XElement channel)
        {
            IEnumerable<XElement> items = GetItems(channel);

            List<FeedItem> feedItems = new List<FeedItem>();
            foreach (var item in items)
            {
                FeedItem feedItem = new FeedItem();
                feedItem.Title = GetSingleItemContent(item, "title");
                // RSS links are element text, unlike Atom's href attribute.
                feedItem.Url = GetSingleItemContent(item, "link");
                feedItem.Description = GetSingleItemContent(item, "description");
                feedItems.Add(feedItem);
            }
            return feedItems;
        }

        private IEnumerable<XElement> GetItems(XElement parent)
        {
            return from e in parent.Descendants(parent.GetDefaultNamespace() + "item") select e;
        }

        private string GetSingleItemContent(XElement parent, XName elementName)
        {
            // Only the local name of elementName is used and the namespace comes from parent, so
            // under a plain rss root with no default namespace, "title" matches unqualified title
            // elements.
            var elements = from e in parent.Descendants(parent.GetDefaultNamespace() + elementName.LocalName) select e;
            var element = elements.FirstOrDefault();
            // Text is HTML-decoded, for example "&amp;" becomes "&".
            return element != null ? HttpUtility.HtmlDecode(element.Value) : "";
        }

        #region IFeedParser Members

        public bool CanParse(string xmlContent)
        {
            try
            {
                GetRssElement(xmlContent);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public Feed? GetFeed(string xmlContent)
        {
            try
            {
                return CreateFeedFromXML(xmlContent);

            }
            catch (Exception)
            {

                return null;
            }
        }

        #endregion
    }
}
