/*
 * Reads an Atom document into a Feed. GetFeed parses the text, takes the first Atom feed element,
 * fills title, link href and subtitle from it, then builds one FeedItem per entry from its title,
 * link href and content. CanParse only checks that the text is well-formed XML with an Atom feed
 * element, so it can pass where GetFeed later returns null. Each lookup takes the first matching
 * descendant in document order, a missing element gives an empty string, and any exception while
 * building makes GetFeed return null.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace QuaraFen.Shared.Playable
{
    public class AtomParser : IFeedParser
    {
        private XNamespace atomNamespace;
        public AtomParser()
        {
            atomNamespace = (XNamespace)"http://www.w3.org/2005/Atom";
        }

        private XElement GetFeedElement(string xmlContent)
        {
            XDocument recruiterDataDoc = XDocument.Parse(xmlContent);

            // First throws when no Atom feed element exists, and XDocument.Parse throws on
            // malformed XML; CanParse turns either exception into false.
            return recruiterDataDoc.Descendants(atomNamespace + "feed").First();
        }

        private Feed CreateFeedFromXML(string xmlContent)
        {
            Feed feed = new Feed();
            var feedElement = GetFeedElement(xmlContent);
            feed.Title = GetSingleItemContent(feedElement, "title");
            feed.Url = GetSingleItemAttribute(feedElement, "link", "href");
            feed.Description = GetSingleItemContent(feedElement, "subtitle");
            feed.Items = GetFeedItems(feedElement);
            return feed;
        }

        private IEnumerable<FeedItem> GetFeedItems(XElement feedElement)
        {
            IEnumerable<XElement> items = GetItems(feedElement);

            List<FeedItem> feedItems = new List<FeedItem>();
            foreach (var item in items)
            {
                FeedItem feedItem = new FeedItem();
                feedItem.Title = GetSingleItemContent(item, "title");
                feedItem.Url = GetSingleItemAttribute(item, "link", "href");
                feedItem.Description = GetSingleItemContent(item, "content");
                feedItems.Add(feedItem);
            }
            return feedItems;
        }

        private IEnumerable<XElement> GetItems(XElement feedElement)
        {
            // Entries are matched in the feed element's default namespace rather than
            // atomNamespace, so they are found only when the Atom namespace is declared as the
            // default rather than through a prefix.
            return from e in feedElement.Descendants(feedElement.GetDefaultNamespace() + "entry") select e;
        }
        private string GetSingleItemContent(XElement parent, string elementName)
        {
            var elements = from e in parent.Descendants(atomNamespace + elementName) select e;
            var element = elements.FirstOrDefault();
            return element != null ? element.Value : "";
        }

        private string GetSingleItemAttribute(XElement parent, string elementName, string attribute)
        {
            var elements = from e in parent.Descendants(atomNamespace + elementName) select e;
            var element = elements.FirstOrDefault();
            // If the element exists but lacks the attribute, Attribute returns null and reading
            // Value throws, so GetFeed returns null for the whole feed.
            return (element != null) ? element.Attribute(attribute).Value : "";
        }

        #region IFeedParser Members

        public bool CanParse(string xmlContent)
        {
            try
            {
                GetFeedElement(xmlContent);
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
