using System.ComponentModel;

namespace cct900.Resources
{
  /// <summary>
  /// Holds the plug-in's strings as its resources (Strings.resx); k_ResourceManager reads them,
  /// and the translations in Properties.Resources (Strings_de, ...) when they exist.
  /// </summary>
  public class Strings : Component
  {
  }
}
