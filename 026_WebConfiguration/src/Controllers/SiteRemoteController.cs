using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;
using Dralevio.Common;
using System.ServiceModel;
using Microsoft.Win32;
using Dralevio.Longinus.Client.Service ;
using Dralevio.Longinus.Common ;
using Dralevio.Longinus.Common.WcfClient;
using System.Web.Script.Serialization;
using Dralevio.Longinus.Common.Blackboard.StC;
using Dralevio.Longinus.Client.Monitoring.Blackboard;
using System.ServiceModel.Channels;
using Dralevio.Longinus.Common.Blackboard;
// The features the registration contract takes (the model has its own enum of the name).
using ClientProductFeatures = Dralevio.Longinus.Common.Contracts.Service.ClientProductFeatures;

namespace Web.Configuration.Controllers
{
    public partial class SiteRemoteController : RenmeVan.DralevioController
    {
        public virtual string UnregisterSRServer(string userName, string password)
        {
            string msg = "Success";
            using (k_WcfSession<IClientRegistration> sess = new k_WcfSession<IClientRegistration>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), @"net.pipe://localhost/SrcService/General/IClientRegistration", TimeSpan.FromSeconds(5)))
            {
                try
                {
                    sess.S.Unregister(userName, password);
                }
                catch (FaultException<int> fe)
                {
                    // A typed fault returns its integer code as the reply, while other failures
                    // return the exception message; callers tell them apart from "Success" by the
                    // text alone.
                    return fe.Detail.ToString();
                }
                catch (Exception e)
                {
                    msg = e.Message;
                }
            }
            return msg;
        }


        public virtual string RegisterSRServer(string hostName, int port, string machineName, string userName, string password, string mobileNo, string streetAddress, string city, string postalCode, string state, string country, string notes, bool replaceIfNameExists)
        {
            string msg = "Success";
            using (k_WcfSession<IClientRegistration> sess = new k_WcfSession<IClientRegistration>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), @"net.pipe://localhost/SrcService/General/IClientRegistration", TimeSpan.FromSeconds(5)))
            {
                try
                {
                    sess.S.Register(userName, password, hostName, port, machineName,
                                    streetAddress, city, postalCode, state, country, mobileNo, ClientProductFeatures.Siteremote, notes,
                                    replaceIfNameExists);
                }
                catch (FaultException<int> fe)
                {
                    // The same convention as unregistering: a fault code string, an exception
                    // message, or "Success".
                    return fe.Detail.ToString();
                }
                catch (Exception e)
                {
                    msg = e.Message;
                }
            }

            return msg;
        }

        [HttpPost]
        public virtual JsonResult GetSRStatus()
        {
            Dictionary<string, string> reply = new Dictionary<string, string>();
            bool registered;
            string serverName;
            int port;
            int webservicesPort;
            Guid machineGuid;

            // Exceptions here are not caught, so a failed registration query fails the whole
            // status request; the session is still disposed in finally.
            k_WcfSession<IClientRegistration> sess = new k_WcfSession<IClientRegistration>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), @"net.pipe://localhost/SrcService/General/IClientRegistration", TimeSpan.FromSeconds(5));
            try
            {
                sess.S.GetRegistrationData(
                        out registered, out serverName, out port, out webservicesPort, out machineGuid);
                // All values are sent as strings so the reply serializes as a flat JSON object.
                reply["Registered"] = registered.ToString();
                reply["ServerName"] = serverName;
                reply["Port"] = port.ToString();
                reply["WebservicesPort"] = webservicesPort.ToString();
                reply["MachineGuid"] = machineGuid.ToString();
            }
            finally
            {
                if (sess != null)
                    ((IDisposable)sess).Dispose();
            }

            using (k_WcfSession<IBlackboardService> bbSess = new k_WcfSession<IBlackboardService>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), @"net.pipe://localhost/SrcService/Blackboard", TimeSpan.FromSeconds(5)))
            {
                r_Expirable machineName;
                // The TryGetItem result is not checked before Value is read.
                bbSess.S.TryGetItem(k_ClassPath<MachineInfo.Name>.FN, out machineName);
                reply["MachineName"] = (string)machineName.Value;

                r_Expirable teamName;
                bbSess.S.TryGetItem(k_ClassPath<TeamInfo.Name>.FN, out teamName);
                reply["TeamName"] = (string) teamName.Value;
            }

            return Json(reply);
        }

        [HttpPost]
        public virtual ActionResult HeatmapDialog(string actionType, int selectedIndex)
        {

            var model = GetCurrentConfigModel();

            SafeUrl o = null;
            try
            {
                // Any action other than "add" with a non-negative index loads that entry for
                // editing; a negative index falls through to add mode.
                if(actionType!="add" && selectedIndex>=0)
                    o = new SafeUrl(model.Configuration.garmevanconfiguration.siteremote.heatmap.url[selectedIndex]);
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            {
                
            }
            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;
  
            // When the selected entry cannot be read, the model is null and actionType has been
            // forced to "add", so the dialog opens empty for insertion.
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditHeatmapUrlDialog, o);
        }

        [HttpPost]
        public virtual ActionResult HeatmapAction(string actionType, int selectedIndex, FormCollection formCollection)
        {
            List<string> o = null;
            var model = GetCurrentConfigModel();
            try
            {
                // A missing heatmap node is created so the first add has somewhere to store its
                // URL list.
                if(model.Configuration.garmevanconfiguration.siteremote.heatmap == null)
                    model.Configuration.garmevanconfiguration.siteremote.heatmap = new HeatmapData();
                o = new List<string>(model.Configuration.garmevanconfiguration.siteremote.heatmap.url);
            }
            catch (NullReferenceException)
            {
                
            }
            // o is null only when the configuration path threw, in which case no change is made
            // and an empty list is rendered.
            if (o != null)
            {
                switch(actionType){
                    case "add":
                    // "default" shares the add branch, so an unknown actionType appends a new URL
                    // instead of being rejected.
                    default:
                        SafeUrl u = new SafeUrl();
                        if (TryUpdateModel(u))
                        {
                            o.Add(u.ToString());
                            // The array is replaced only after a successful bind; a failed add
                            // leaves the configuration untouched.
                            model.Configuration.garmevanconfiguration.siteremote.heatmap.url = o.ToArray();
                        }
                        break;
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.siteremote.heatmap.url.Length)
                        {
                            SafeUrl m = new SafeUrl(o[selectedIndex]);
                            // The result of TryUpdateModel is ignored here, so the entry is
                            // written back even when binding fails.
                            TryUpdateModel(m);
                            o[selectedIndex] = m.ToString();
                            model.Configuration.garmevanconfiguration.siteremote.heatmap.url = o.ToArray();
                        }
                        else
                            goto default;
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.siteremote.heatmap.url.Length)
                        {
                            // An out-of-range delete index is ignored and the list is returned
                            // unchanged.
                            o.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.siteremote.heatmap.url = o.ToArray();
                        }
                        break;
                }
            }
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._HeatmapUrlList + ".cshtml", o != null ? o.ToArray() : new string[0]);
        }
 
   }
}
