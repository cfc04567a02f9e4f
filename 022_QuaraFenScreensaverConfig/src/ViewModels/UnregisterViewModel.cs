using System;
using System.Diagnostics;
using System.ServiceModel;
using Dralevio.Longinus.Client.Monitoring.Blackboard;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.Blackboard.StC;
using Unity;
using QuaraFen.Shared;

namespace QuaraFen.ScreensaverConfig.ViewModels
{
    /// <summary>
    /// The unregistration form (UnregisterView binds its fields here) and the state MainView
    /// chooses its view by, through the remote client service, as 025's registration page does
    /// it. Unregister refuses with FaultException&lt;int&gt;: 104 wrong user name or password,
    /// 115 the server has no registration of this machine, 117 insufficient rights.
    /// </summary>
    public class UnregisterViewModel : ViewModelBase
    {
        public UnregisterViewModel(IUnityContainer container)
            : base(container)
        {
        }

        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Whether this machine is registered; null when the remote client service can't be
        /// reached.
        /// </summary>
        public bool? ReadRegistration()
        {
            using (var client = new k_ServiceClientBase<IClientRegistration>())
            {
                try
                {
                    bool registered;
                    string serverName;
                    int serverPort, webServicePort;
                    Guid machineGuid;
                    client.Face.GetRegistrationData(out registered, out serverName, out serverPort, out webServicePort, out machineGuid);
                    return registered;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                    return null;
                }
            }
        }

        public void Unregister()
        {
            using (var client = new k_ServiceClientBase<IClientRegistration>())
            {
                client.Face.Unregister(UserName, Password);
            }
        }

        /// <summary>
        /// Removes what this machine keeps of its registration without the server: the machine's
        /// and its team's names that the server left on the client's blackboard.
        /// </summary>
        public void RemoveRegistrationData()
        {
            using (var blackboard = new k_ServiceClientBase<IBlackboardService>(new EndpointAddress("net.pipe://localhost/SrcService/Blackboard")))
            {
                blackboard.Face.RemoveAllItems(k_ClassPath<MachineInfo.Name>.FN);
                blackboard.Face.RemoveAllItems(k_ClassPath<TeamInfo.Name>.FN);
            }
        }
    }
}
