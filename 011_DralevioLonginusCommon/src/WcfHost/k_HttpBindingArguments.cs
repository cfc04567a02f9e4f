/*
 * Listener port and address used for both the HTTP and the net.tcp bindings; an empty Address
 * means localhost. When ConfigurationName and ConfigurationPath are set, k_WcfHostComponent
 * replaces the HTTP settings with a loaded element.
 */
using Dralevio.Configuration;
using System.Xml.Serialization;

namespace Dralevio.Longinus.Common.WcfHost {
  [ConfigurationElement]
  [XmlRoot(Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006", ElementName = "Arguments")]
  public class k_HttpBindingArguments {
    [ConfigurationProperty]
    public int Port { get; set; }

    [ConfigurationProperty]
    public string Address { get; set; }
    [XmlAttribute]
    public string ConfigurationName { get; set; }
    [XmlAttribute]
    public string ConfigurationPath { get; set; }
  }
}
