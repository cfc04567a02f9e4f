using System;
using System.ServiceModel;
using System.Web.Script.Serialization;
using Dralevio.Common;
using Dralevio.Longinus.Client.Monitoring.Blackboard;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Services.BlackboardServiceProvider
{
    /// <summary>
    /// The blackboard of the remote client service (SrcService/Blackboard). The server leaves the
    /// player's commands on it as JSON of a QuaraFenCommand, as the player leaves its errors.
    /// </summary>
    public class BlackboardServiceProvider : IBlackboardServiceProvider, IDisposable
    {
        private k_ServiceClientBase<IBlackboardService> clientService = new k_ServiceClientBase<IBlackboardService>(new EndpointAddress("net.pipe://localhost/SrcService/Blackboard"));

        /// <summary>
        /// The channel is opened at once: errors are saved from several threads, and Mono's net.tcp
        /// channel loses calls that race to open it.
        /// </summary>
        public BlackboardServiceProvider()
        {
            try
            {
                ((ICommunicationObject)clientService.Face).Open();
            }
            catch (Exception)
            {
                // No service yet: the channel is made again on its next use.
            }
        }

        public IBlackboardService BlackboardService
        {
            get { return clientService.Face; }
        }

        /// <summary>
        /// Null when the key holds no command or the service can't be reached.
        /// </summary>
        public IQuaraFenCommandInfo GetBlackboardCommand(string key)
        {
            r_Expirable item;
            try
            {
                if (!BlackboardService.TryGetItem(key, out item) || !(item.Value is string))
                    return null;
            }
            catch (CommunicationException)
            {
                return null;
            }
            return new JavaScriptSerializer().Deserialize<QuaraFenCommand>((string)item.Value);
        }

        public void Dispose()
        {
            clientService.Dispose();
        }
    }
}
