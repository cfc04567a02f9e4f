using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;

namespace RenmeVan
{
    /// <summary>
    /// The settings pages of the site, from Configuration.xml in its folder: page elements are
    /// the navigation entries, their scope elements the content pages (contentPath is the view).
    /// Only pages whose sets attribute is missing or names the set are taken.
    /// </summary>
    public class PageData
    {
        private readonly List<ContentPage> pages;

        public PageData(string pageSet)
        {
            var document = new XmlDocument();
            document.Load(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "Configuration.xml"));
            pages = document.SelectNodes("/scopes/page").Cast<XmlElement>()
                .Where(page => !page.HasAttribute("sets") || page.GetAttribute("sets").Split(' ').Contains(pageSet))
                .Select(page => new ContentPage(page)).ToList();
        }

        public ICollection<ContentPage> GetContentPages()
        {
            return pages;
        }

        public ICollection<ContentPage> GetNavigationPages()
        {
            return pages;
        }

        public ContentPage GetPageById(string id)
        {
            return pages.Concat(pages.SelectMany(page => page.Subpages)).FirstOrDefault(page => page.Id == id);
        }
    }

    public class ContentPage
    {
        public ContentPage(XmlElement element)
        {
            Id = element.GetAttribute("id");
            ContentPath = element.GetAttribute("contentPath");
            int.TryParse(element.GetAttribute("titleId"), out titleId);
            int.TryParse(element.GetAttribute("descriptionId"), out descriptionId);
            Subpages = element.SelectNodes("scope").Cast<XmlElement>().Select(scope => new ContentPage(scope)).ToList();
            SearchStrings = new[] { titleId, descriptionId }.Where(stringId => stringId != 0)
                .Select(stringId => new SearchStrings(stringId)).ToList();
        }

        private readonly int titleId;
        private readonly int descriptionId;

        public string Id { get; private set; }
        public string ContentPath { get; private set; }
        public string Title { get { return StringTable.Instance[titleId]; } }
        public string Description { get { return descriptionId == 0 ? string.Empty : StringTable.Instance[descriptionId]; } }
        public List<ContentPage> Subpages { get; private set; }
        public List<SearchStrings> SearchStrings { get; private set; }
    }

    /// <summary>
    /// A text of a page that the local search looks in, in the active language.
    /// </summary>
    public class SearchStrings
    {
        private readonly int stringId;

        public SearchStrings(int stringId)
        {
            this.stringId = stringId;
        }

        public string String { get { return StringTable.Instance[stringId]; } }
    }
}
