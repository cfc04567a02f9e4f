/*
 * Hosts a k_WcfClient as a pluggable component. Initialize checks the configured arguments,
 * optionally creates the credential setter from a type name, builds the client and registers it as
 * IWcfClient with the service locator. Dispose reverses this by unregistering and then disposing
 * the client. The nested k_Arguments class is the XML-serializable configuration with its
 * defaults.
 */
using System;
using System.Xml.Serialization;
using Dralevio.Common.Components;
using Dralevio.Longinus.Common.WcfHost;

namespace Dralevio.Longinus.Common.WcfClient
{
  [ComponentConfigurationType(typeof(k_Arguments))]
  public class k_WcfClientComponent : IComponent, IServiceLocator
  {
    public void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
    {
      k_Arguments lk_Args = ak_Arguments as k_Arguments;

      // Arguments must be a k_Arguments instance; an object of another type is rejected the same
      // way as null.
      if (lk_Args == null) throw new ArgumentNullException("Arguments for WcfClientComponent may not be empty.");
      if (lk_Args.HostBaseName == null) throw new ArgumentNullException("\"HostBaseName\" argument may not be null.");
      if (lk_Args.ComputerAddress == null) throw new ArgumentNullException("\"ComputerAddress\" argument may not be null.");

      mk_SvLocator = ak_SvLocator;

      IUserNamePasswordSetter lk_UserNamePasswordSetter = null;
      // The setter type needs a public parameterless constructor; a type name that cannot be
      // resolved throws from the property below.
      if (lk_Args.UserNamePasswordSetterType != null)
        lk_UserNamePasswordSetter = (IUserNamePasswordSetter)System.Activator.CreateInstance(lk_Args.UserNamePasswordSetterType);

      mk_WcfClient = new k_WcfClient(lk_Args.Binding, lk_Args.ComputerAddress, lk_Args.HostBaseName,
        TimeSpan.FromMilliseconds(lk_Args.RefreshTimeMs), TimeSpan.FromMilliseconds(lk_Args.ErrorRefreshTimeMs),
        lk_UserNamePasswordSetter);

      // The client has already been constructed, and has already tried to load the service list,
      // before it becomes visible through the locator.
      mk_SvLocator.TryRegister<IWcfClient>(mk_WcfClient);
    }

    public object FindService(Type ak_Type)
    {
      if (ak_Type == typeof(IWcfClient)) return mk_WcfClient;
      return null;
    }

    public void Dispose()
    {
      // Unregistration comes first, so the locator stops returning the client before it is
      // disposed.
      if (mk_SvLocator != null) mk_SvLocator.TryUnregister<IWcfClient>(mk_WcfClient);
      mk_SvLocator = null;
      if (mk_WcfClient != null) mk_WcfClient.Dispose();
      mk_WcfClient = null;
    }

    private IServiceLocator mk_SvLocator;
    private k_WcfClient mk_WcfClient;

    [XmlRoot("Arguments", Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006")]
    public class k_Arguments
    {
      /// <summary>
      /// Defaults: named pipes, a 20-minute refresh and a 20-second error refresh; any XML elements
      /// that are present override them.
      /// </summary>
      public k_Arguments()
      {
        Binding = e_Binding.NamedPipe;
        RefreshTimeMs = DefRefreshTimeMs;
        ErrorRefreshTimeMs = DefErrorRefreshTimeMs;
      }

      public static readonly TimeSpan DefRefreshTime = TimeSpan.FromMinutes(20);
      public static readonly TimeSpan DefErrorRefreshTime = TimeSpan.FromSeconds(20);

      public const int DefRefreshTimeMs = 20 * 60 * 1000;
      public const int DefErrorRefreshTimeMs = 20 * 1000;

      [XmlElement("Binding")]
      public e_Binding Binding { get; set; }

      [XmlElement("ComputerAddress")]
      public string ComputerAddress { get; set; }

      [XmlElement("HostBaseName")]
      public string HostBaseName { get; set; }

      [XmlElement("RefreshTimeMs")]
      public int RefreshTimeMs { get; set; }

      [XmlElement("ErrorRefreshTimeMs")]
      public int ErrorRefreshTimeMs { get; set; }

      [XmlElement("UserNamePasswordSetter")]
      public string UserNamePasswordSetterTypeString { get; set; }

      [XmlIgnore]
      public Type UserNamePasswordSetterType
      {
        get
        {
          // Resolved on every read. Empty or missing means no credential setter, and an unknown
          // type name throws.
          if (string.IsNullOrEmpty(UserNamePasswordSetterTypeString)) return null;
          return Type.GetType(UserNamePasswordSetterTypeString, true);
        }
      }
    }
  }
}
