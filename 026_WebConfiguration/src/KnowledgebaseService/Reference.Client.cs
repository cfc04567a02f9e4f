// The client classes and data types of the knowledge-base and update-version web services that
// Reference.cs leaves out (the proxy generator's output for them is not in the repository).
namespace Web.Configuration.KnowledgebaseService
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    /// <summary>An entry the knowledge base finds.</summary>
    [System.Serializable]
    [XmlInclude(typeof(k_FilterEntry))]
    [XmlType(Namespace = "http://www.dralevio.com/Kb")]
    public abstract partial class k_Entry
    {
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.dralevio.com/Kb")]
    public partial class k_PdfEntry : k_FilterEntry
    {
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.dralevio.com/Kb")]
    public partial class k_HelpEntry : k_FilterEntry
    {
    }

    public partial class KbSoapClient : ClientBase<KbSoap>, KbSoap
    {
        /// <summary>
        /// The name selects a client endpoint from the application's configuration, and
        /// construction fails if no endpoint has that name.
        /// </summary>
        public KbSoapClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        /// <summary>
        /// Each call goes straight to the channel, so a service fault, timeout or closed channel
        /// surfaces here as the channel's exception.
        /// </summary>
        public k_Entry[] Search(string as_SearchString) { return Channel.Search(as_SearchString); }
        public k_Entry[] SearchKBType(string as_SearchString, e_KBTypes ae_KBType) { return Channel.SearchKBType(as_SearchString, ae_KBType); }
        public k_Entry[] SearchSpecific(string as_SearchString, int ai_Top, int ai_LCID, e_KBTypes ae_KBType) { return Channel.SearchSpecific(as_SearchString, ai_Top, ai_LCID, ae_KBType); }
        public k_Entry[] SearchSpecificProduct(string as_SearchString, int ai_Top, int ai_LCID, int ai_ProductIdx, e_KBTypes ae_KBType) { return Channel.SearchSpecificProduct(as_SearchString, ai_Top, ai_LCID, ai_ProductIdx, ae_KBType); }
        /// <summary>
        /// li_Total is set by the service alongside the returned entries. Like any out parameter,
        /// it is only assigned when the call returns normally.
        /// </summary>
        public k_Entry[] SearchSpecificWithTotal(out int li_Total, string as_SearchString, int ai_Top, int ai_LCID, e_KBTypes ae_KBType) { return Channel.SearchSpecificWithTotal(out li_Total, as_SearchString, ai_Top, ai_LCID, ae_KBType); }
        public string CurrentRefillStatus() { return Channel.CurrentRefillStatus(); }
        public System.DateTime LastRefill() { return Channel.LastRefill(); }
    }
}

namespace Web.Configuration.UpdateVersionService
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    /// <summary>The latest published version of a product.</summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.dralevio.com/Versions/")]
    public partial class VersionInfo
    {
        public Version Version { get; set; }
        public System.DateTime DatePublished { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.dralevio.com/Versions/")]
    public partial class Version
    {
        /// <summary>
        /// Compare versions part by part: Major, then Minor, Build and Revision. Comparing them as
        /// formatted strings would put 1.10 before 1.9.
        /// </summary>
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }
    }

    /// <summary>The update-version service as MvcApplication.WebserviceFactory connects to it.</summary>
    public interface IService : ServiceSoap
    {
    }

    public partial class ServiceSoapClient : ClientBase<ServiceSoap>, IService
    {
        public ServiceSoapClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        /// <summary>
        /// The product name goes to the service unchanged.
        /// </summary>
        public VersionInfo GetLastVersion(string ProductName) { return Channel.GetLastVersion(ProductName); }
    }
}
