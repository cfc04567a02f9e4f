/*
 * Builds a typed configuration object T from a configuration XML document, and looks up a
 * control's title and description ids in the web application's Configuration.xml.
 * ApplicationConfiguration is either injected through its setter or the constructor's string, or
 * loaded lazily from ApplicationConfigurationPath through MSXML. That load decrypts the document
 * when XMLCrypt has a key and gives it a windowmanager element if it has none. Configuration then
 * creates T and hands it the namespaced root node through SetData. Both setters discard the cached
 * T, so the next Configuration read rebuilds it from the new source.
 */
using System;
using System.Xml;
using System.Web;
using MSXML2;
using SKSharedObjectsLib;

namespace RenmeVan
{
    /// <summary>
    /// T needs a parameterless constructor because Configuration creates it with new T().
    /// </summary>
    public class ScopeDataModel<T> where T : IConfigurationData, new()
    {
        private T _configuration;

        public T Configuration
        {
            // Reading ApplicationConfiguration inside this getter can trigger the load from the
            // path, so the first Configuration read may do file I/O and decryption.
            get
            {
                // If we don't have configuration object...
                if (_configuration == null)
                {
                    // Initialize variables.
                    XmlNode site_config = null;
                    // T is created and cached even when no document is available; SetData is then
                    // never called, and later reads return the same unloaded object until a setter
                    // resets the cache. If the root is not garmevan-configuration in the c
                    // namespace, SetData receives null.
                    _configuration = new T();

                    // We do have the XML data.
                    if (ApplicationConfiguration != null)
                    {
                        // Set up the name space manager for resolving the XPath.
                        XmlNamespaceManager m_nameSpaceManager = new XmlNamespaceManager(ApplicationConfiguration.NameTable);

                        // Add known name spaces.
                        m_nameSpaceManager.AddNamespace("c", "urn:schemas-garmevan-com:configuration");

                        // Select the configuration root node.
                        site_config = ApplicationConfiguration.SelectSingleNode("/c:garmevan-configuration", m_nameSpaceManager);

                        // Inject the document into the object.
                        _configuration.SetData(site_config);
                    }
                }

                // Returned cached value if we've already loaded.
                return _configuration;
            }
        }

        /// <summary>
        /// Null means not yet loaded; the getter then loads from the path if one is set.
        /// </summary>
        private XmlDocument _applicationConfiguration;
        public XmlDocument ApplicationConfiguration
        {
            // The load runs once per path: afterwards the field is non-null and is returned as is.
            // An injected document skips both the decryption and the windowmanager step. That step
            // appends a windowmanager with LoadDefault="true" under the root only when none exists
            // at any depth.
            get
            {
                // If we haven't been injected with the document...
                if (_applicationConfiguration == null &&
                    !string.IsNullOrEmpty(_applicationConfigurationPath))
                {
                    // XMLCrypt.Decrypt takes a DOMDocument, so the file is first loaded through
                    // MSXML; its xml text is later reparsed into a System.Xml XmlDocument.
                    DOMDocument applicationConfiguration = new DOMDocument();
                    applicationConfiguration.load(_applicationConfigurationPath);

                    //Decrypt XML
                    XMLCrypt cryptObject = new XMLCrypt();
                    // With no key the document is copied unchanged; with a key, the output of
                    // Decrypt replaces it.
                    if (cryptObject.HasKey())
                    {
                        object pOutput = new object();

                        // The out value is cast to DOMDocument below, so Decrypt must return one;
                        // the bool result is used only to mark the root.
                        bool encrypted = cryptObject.Decrypt((DOMDocument)applicationConfiguration, out pOutput);

                        _applicationConfiguration = new XmlDocument();
                        _applicationConfiguration.LoadXml(((DOMDocument)pOutput).xml);

                        // Set up the name space manager for resolving the XPath below.
                        XmlNamespaceManager m_nameSpaceManager = new XmlNamespaceManager(_applicationConfiguration.NameTable);

                        // Add known name spaces.
                        m_nameSpaceManager.AddNamespace("c", "urn:schemas-garmevan-com:configuration");

                        // Adds encrypted="true", with no namespace, to the root element. This
                        // requires the root to be garmevan-configuration in the c namespace.
                        if (encrypted)
                        {

                            XmlAttribute enc = _applicationConfiguration.CreateAttribute("encrypted");
                            enc.Value = "true";

                            _applicationConfiguration.SelectSingleNode("/c:garmevan-configuration", m_nameSpaceManager).Attributes.Append(enc);

                        }

                    }
                    else
                    {
                        // No key: the MSXML xml text is reparsed as is and gets no encrypted
                        // attribute.
                        _applicationConfiguration = new XmlDocument();
                        _applicationConfiguration.LoadXml(applicationConfiguration.xml);
                    }




                    // Set up the name space manager for resolving the XPath below.
                    XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(_applicationConfiguration.NameTable);

                    // Add known name spaces.
                    nameSpaceManager.AddNamespace("c", "urn:schemas-garmevan-com:configuration");

                    // The data needs to have a winowmanager element.
                    if (_applicationConfiguration.SelectSingleNode("//c:windowmanager", nameSpaceManager) == null)
                    {
                        // Create the node.
                        XmlElement windowManagerNode = _applicationConfiguration.CreateElement("windowmanager", "urn:schemas-garmevan-com:configuration");
                        // A windowmanager element created here is in the configuration namespace, so the
                        // "//c:windowmanager" check matches it on a later load.
                        windowManagerNode.SetAttribute("LoadDefault", "true");

                        // Add the node.
                        _applicationConfiguration.SelectSingleNode("/c:garmevan-configuration", nameSpaceManager
                            ).AppendChild(windowManagerNode);
                    }
                }

                // Return the document.
                return _applicationConfiguration;
            }
            set
            {
                // Dropping the cached T makes the next Configuration read rebuild from this
                // document. Clearing the path keeps the getter from reloading over an assigned
                // null.
                _configuration = default(T);
                _applicationConfiguration = value;
                _applicationConfigurationPath = null;

            }
        }

        private string _applicationConfigurationPath;
        public string ApplicationConfigurationPath
        {
            get
            {
                return _applicationConfigurationPath;
            }
            set
            {
                // Clears the document and the cached T, so the next ApplicationConfiguration read
                // loads this path; a null or empty path leaves no document.
                _configuration = default(T);
                _applicationConfiguration = null;
                _applicationConfigurationPath = value;
            }
        }

        /// <summary>
        /// Leaves controlNameString null, so ConfigNode returns null.
        /// </summary>
        public ScopeDataModel() { }

        /// <summary>
        /// Passes string.Empty so no inline document is parsed.
        /// </summary>
        public ScopeDataModel(string controlName) : this(string.Empty, controlName) { }

        public ScopeDataModel(string applicationConfiguration, string controlName)
        {
            // Convert the passed string into an XML document.
            if (applicationConfiguration != string.Empty)
            {
                // The setter runs first and clears the cache and path; the getter then returns
                // this same empty document, which LoadXml fills in place.
                ApplicationConfiguration = new XmlDocument();
                ApplicationConfiguration.LoadXml(applicationConfiguration);
            }

            controlNameString = controlName;
        }

        private string controlNameString;
        /// <summary>
        /// A static field of a generic class: there is one document per closed type
        /// ScopeDataModel&lt;T&gt;, shared by all its instances and never reloaded once set.
        /// </summary>
        private static XmlDocument _configurationDocument;

        private static XmlDocument ConfigurationDocument
        {
            get
            {
                if (_configurationDocument == null)
                {
                    _configurationDocument = new XmlDocument();
                    // Needs a current HTTP request; the file is read from the application's
                    // physical root.
                    _configurationDocument.Load(HttpContext.Current.Request.PhysicalApplicationPath + (@"\" + "Configuration.xml"));
                }
                return _configurationDocument;
            }
        }

        private XmlNode _configNode;
        private XmlNode ConfigNode
        {
            get
            {
                if (controlNameString == null)
                {
                    return null;
                }
                if (_configNode == null)
                {
                    // Example: controlName "Settings/Display" selects
                    // /scopes/page/scope[@contentPath='Settings/Display']; the name goes inside
                    // single quotes as is.
                    _configNode = ConfigurationDocument
                        .SelectSingleNode(string.Format("/scopes/page/scope[@contentPath='{0}']", controlNameString));
                    // A missing scope throws instead of caching null, so every later read repeats
                    // the lookup and throws again.
                    if (_configNode == null)
                        throw new Exception(
                            string.Format("Control '{0}' was not found in the configuration!", controlNameString));
                }

                return _configNode;
            }
        }

        /// <summary>
        /// Returns the raw titleId attribute text; it is not resolved through StringTable here.
        /// </summary>
        public string Title
        {
            get { return ConfigNode.Attributes["titleId"].Value; }
        }

        /// <summary>
        /// Returns the raw descriptionId attribute text, unresolved.
        /// </summary>
        public string Description
        {
            get { return ConfigNode.Attributes["descriptionId"].Value; }
        }
    }
}
