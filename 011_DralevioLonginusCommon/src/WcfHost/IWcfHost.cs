using System;
using System.IdentityModel.Selectors;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Dralevio.Longinus.Common.WcfHost {
  /// <summary>
  /// Bindings of a service endpoint. The host writes NetPipe and Http, the client asks for
  /// NamedPipe and WebHttp: each pair names the same binding. NetTcp is binary over TCP, the
  /// binding that this machine's configuration names where named pipes do not work.
  /// </summary>
  [Flags]
  public enum e_Binding {
    None = 0,
    NetPipe = 1,
    NamedPipe = NetPipe,
    Http = 2,
    WebHttp = Http,
    NetTcp = 4
  }

  public interface IServiceInfo {
    string Address { get; }
    e_Binding Binding { get; }
    string ContractTypeName { get; }
    TransferMode TransferMode { get; }
    string[] KnownTypes { get; }
  }

  public interface IService : IServiceInfo {
  }

  /// <summary>
  /// A service endpoint as the host announces it: address, binding and the assembly-qualified
  /// names of its contract and known types.
  /// </summary>
  [DataContract]
  public class k_ServiceInfo : IServiceInfo {
    public k_ServiceInfo() {
    }

    public k_ServiceInfo(string as_Address, e_Binding ae_Binding, string as_ContractTypeName,
      TransferMode ae_TransferMode, string[] ak_KnownTypes) {
      Address = as_Address;
      Binding = ae_Binding;
      ContractTypeName = as_ContractTypeName;
      TransferMode = ae_TransferMode;
      KnownTypes = ak_KnownTypes ?? new string[0];
    }

    [DataMember]
    public string Address { get; set; }
    [DataMember]
    public e_Binding Binding { get; set; }
    [DataMember]
    public string ContractTypeName { get; set; }
    [DataMember]
    public TransferMode TransferMode { get; set; }
    [DataMember]
    public string[] KnownTypes { get; set; }

    public Type ContractType {
      get { return Type.GetType(ContractTypeName, true); }
    }

    public override string ToString() {
      return ContractTypeName + " at " + Address + " (" + Binding + ")";
    }
  }

  /// <summary>
  /// How a service is offered; Advertise lets clients find it through GetServiceInfos.
  /// </summary>
  public class k_ServiceConfig {
    public k_ServiceConfig() {
      Advertise = true;
      KnownTypes = new Type[0];
    }

    public Type InterfaceType { get; set; }
    public bool Advertise { get; set; }
    public e_Binding DisabledBindings { get; set; }
    public int? HttpListenerPort { get; set; }
    public WebHttpSecurityMode HttpSecurityMode { get; set; }
    public TransferMode TransferMode { get; set; }
    public Type[] KnownTypes { get; set; }
    public bool UseNameInPath { get; set; }
    public X509CertificateValidator CertificateValidator { get; set; }
  }

  public interface IWcfHost {
    IService[] Services { get; }
    bool HasServices { get; }
    void AddHost(object ak_Instance, string as_Name);
    void AddHost(Type ak_Type, object[] ak_ConstructorParameters, string as_Name);
    void AddService(string as_HostName, string as_Name, k_ServiceConfig ak_ServiceConfig);
    bool ContainsService(string as_HostName, string as_Name);
    bool RemoveHost(string as_Name);
    bool RemoveService(string as_HostName, string as_Name);
  }

  /// <summary>
  /// The host's own service at {HostBaseName}/WcfHost: the list of advertised services.
  /// </summary>
  [ServiceContract]
  public interface IWcfHostService {
    [OperationContract]
    k_ServiceInfo[] GetServiceInfos(e_Binding ae_BindingMask);

    [OperationContract]
    bool HasServiceInfos();
  }

  /// <summary>
  /// The body of a fault that the JSON error behaviour sends.
  /// </summary>
  [DataContract]
  public class k_ExceptionInfo {
    [DataMember]
    public string Message { get; set; }
    [DataMember]
    public string SourceClass { get; set; }
    [DataMember]
    public string SourceMethod { get; set; }
    [DataMember]
    public string Type { get; set; }
  }

  public static class ICommunicationObjectExt {
    /// <summary>
    /// Closes the object, and aborts it when it is faulted or closing fails.
    /// </summary>
    public static void CloseGracefully(this ICommunicationObject ak_Object) {
      try {
        if(ak_Object.State != CommunicationState.Faulted) {
          ak_Object.Close();
          return;
        }
      } catch(CommunicationException) {
      } catch(TimeoutException) {
      }
      ak_Object.Abort();
    }
  }
}
