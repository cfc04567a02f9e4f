using System;
using System.Xml.Serialization;
using Dralevio.Configuration;

namespace Dralevio.Longinus.Common.WcfHost {
  [XmlRoot(Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006", ElementName = "Arguments")]
  public class k_WcfHostArguments {
    [XmlElement("HostBaseName")]
    public string HostBaseName { get; set; }
    [XmlElement("HttpBinding")]
    [ConfigurationProperty]
    public k_HttpBindingArguments HttpBinding { get; set; }
    /// <summary>
    /// Any non-null value, including empty, turns on the named-pipe binding.
    /// </summary>
    [XmlElement("NetNamedPipeBinding")]
    public string NetNamedPipeBinding { get; set; }
    /// <summary>
    /// Address and port of the net.tcp endpoints, where named pipes do not work; off when null.
    /// Mono cannot share a port between hosts: the hosts listen on Port, Port + 1, ... in the
    /// order they are added, the first being the host's own "WcfHost" service.
    /// </summary>
    [XmlElement("NetTcpBinding")]
    public k_HttpBindingArguments NetTcpBinding { get; set; }
    [XmlElement("UserNamePasswordValidator")]
    public string UserNamePasswordValidatorTypeString { get; set; }
    [XmlIgnore]
    public Type UserNamePasswordValidatorType { 
      get {
        if(String.IsNullOrEmpty(UserNamePasswordValidatorTypeString)) {
          return null;
        }

        // Throws when the name cannot be resolved, and resolves again on every read.
        return Type.GetType(UserNamePasswordValidatorTypeString, throwOnError: true);
      }
    }
  }
}
