// Stand-in for the remote client service ("SrcService"), the machine's agent of the
// remote-management server, which is not part of this code. It serves the services the code
// calls, over the project's k_WcfHost on net.tcp (127.0.0.1, one port per service host, the host's
// own WcfHost service on the given port): the project's k_Watchdog at Watchdog, and plain
// working implementations at General/IClientRegistration (registration data kept here, the
// server's accounts and machine names given to it), AppTracker (events and states recorded),
// HeatMap, Blackboard and BlackboardSubscription (values stored, listeners called back),
// MessageLog (entries recorded) and ClientJob (jobs queued by AddJob, handed out once,
// results recorded). The server itself is not rebuilt: registering only changes this record.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Dralevio.Common;
using Dralevio.Common.LogMessages;
using Dralevio.Longinus.Client.Monitoring.Blackboard;
using Dralevio.Longinus.Client.Monitoring.HeatMap;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.Blackboard.StC;
using Dralevio.Longinus.Common.Contracts.Service;
using Dralevio.Longinus.Common.JobSystem;
using Dralevio.Longinus.Common.Watchdog;
using Dralevio.Longinus.Common.WcfHost;

namespace SrcService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class k_SrcService : IClientRegistration, IAppTrackerService, IHeatMapService, IBlackboardService,
        IBlackboardSubscriptionService, IMessageLogService, IClientJobService, IDisposable
    {
        public class k_LogEntry
        {
            public short Type;
            public DateTime Time;
            public e_LogLevel Level;
            public string Facility, Text;
            public Dictionary<string, string> Parameters;
        }

        readonly object mk_Lock = new object();
        readonly k_WcfHost mk_Host;
        readonly Dictionary<string, r_Expirable> mk_Blackboard = new Dictionary<string, r_Expirable>();
        readonly List<KeyValuePair<string, IBlackboardSubscriptionCallback>> mk_Listeners = new List<KeyValuePair<string, IBlackboardSubscriptionCallback>>();
        readonly List<k_Job> mk_Jobs = new List<k_Job>();
        k_DialupConnectionInfo mk_Dialup;
        bool mb_AutoDial;
        int mi_JobId;

        /// <summary>Serves on net.tcp://127.0.0.1:ai_Port/SrcService (the hosts on the ports after it).</summary>
        public k_SrcService(int ai_Port)
        {
            Watchdog = new k_Watchdog();
            Watchdog.Start();
            mk_Host = new k_WcfHost(new k_WcfHostArguments
            {
                HostBaseName = "SrcService",
                NetTcpBinding = new k_HttpBindingArguments { Address = "127.0.0.1", Port = ai_Port }
            });
            Add(Watchdog, "Watchdog", typeof(IWatchdogService));
            Add(this, "General", typeof(IClientRegistration));
            Add(this, "AppTracker", typeof(IAppTrackerService));
            Add(this, "HeatMap", typeof(IHeatMapService));
            Add(this, "Blackboard", typeof(IBlackboardService));
            Add(this, "BlackboardSubscription", typeof(IBlackboardSubscriptionService));
            Add(this, "MessageLog", typeof(IMessageLogService));
            Add(this, "ClientJob", typeof(IClientJobService));
        }

        void Add(object ak_Service, string as_Host, Type ak_Contract)
        {
            mk_Host.AddHost(ak_Service, as_Host);
            mk_Host.AddService(as_Host, ak_Contract.Name, new k_ServiceConfig { InterfaceType = ak_Contract, UseNameInPath = as_Host == "General" });
        }

        /// <summary>Called with a line for every call (the program prints them).</summary>
        public Action<string> Log = delegate { };

        public k_Watchdog Watchdog { get; private set; }

        // The server's side: its accounts (user name, password) and the machine names it holds.
        public readonly Dictionary<string, string> Accounts = new Dictionary<string, string>();
        public readonly HashSet<string> ServerMachines = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // The registration kept by the client service.
        public bool Registered { get; private set; }
        public string ServerName { get; private set; }
        public int ServerPort { get; private set; }
        public Guid MachineGuid { get; private set; }
        public string MachineName { get; private set; }
        public string UserName { get; private set; }
        public string ClientVersion { get; private set; }
        public ClientProductFeatures Features { get; private set; }
        public string[] Address { get; private set; }

        // What the applications reported.
        public readonly List<KeyValuePair<string, e_SystemActivityEvent>> Events = new List<KeyValuePair<string, e_SystemActivityEvent>>();
        public readonly Dictionary<string, string> Configurations = new Dictionary<string, string>();
        public readonly Dictionary<string, DateTime> RunningStates = new Dictionary<string, DateTime>();
        public readonly HashSet<string> IdleApplications = new HashSet<string>();
        public readonly List<string> CrashedApplications = new List<string>();
        public readonly List<k_LogEntry> Messages = new List<k_LogEntry>();
        public string[] HeatmapUrls { get; private set; }
        public System.Drawing.Size HeatmapScreen { get; private set; }
        public readonly List<string> Screenshots = new List<string>();
        public readonly List<Tuple<string, int, int>> HitPoints = new List<Tuple<string, int, int>>();
        public readonly Dictionary<string, KeyValuePair<int, string>> JobResults = new Dictionary<string, KeyValuePair<int, string>>();

        /// <summary>A copy of a list or set of the records above, taken under the lock.</summary>
        public T[] Copy<T>(IEnumerable<T> ak_Records)
        {
            lock (mk_Lock)
                return ak_Records.ToArray();
        }

        /// <summary>Waits until the condition on the records is true; false after the timeout.</summary>
        public bool WaitUntil(Func<bool> ak_Condition, int ai_TimeoutMs)
        {
            DateTime ldt_End = DateTime.UtcNow.AddMilliseconds(ai_TimeoutMs);
            lock (mk_Lock)
            {
                while (!ak_Condition())
                {
                    int li_Left = (int)(ldt_End - DateTime.UtcNow).TotalMilliseconds;
                    if (li_Left <= 0)
                        return false;
                    Monitor.Wait(mk_Lock, li_Left);
                }
                return true;
            }
        }

        void Record(string as_Line, Action ak_Change)
        {
            lock (mk_Lock)
            {
                ak_Change();
                Monitor.PulseAll(mk_Lock);
            }
            Log(as_Line);
        }

        #region IClientRegistration

        public void GetRegistrationData(out bool registered, out string serverName, out int serverPort, out int webServicePort, out Guid machineGuid)
        {
            lock (mk_Lock)
            {
                registered = Registered;
                serverName = ServerName;
                serverPort = ServerPort;
                webServicePort = 0;
                machineGuid = MachineGuid;
            }
        }

        public void Register(string userName, string password, string serverName, int serverPort, string machineName, string street, string city,
            string postalCode, string state, string country, string mobileNumber, string clientVersion, ClientProductFeatures features, string notes, bool replaceIfNameExists)
        {
            lock (mk_Lock)
            {
                CheckAccount(userName, password);
                if (!replaceIfNameExists && ServerMachines.Contains(machineName) && !string.Equals(machineName, MachineName, StringComparison.OrdinalIgnoreCase))
                    throw new FaultException<int>(201, "The machine name exists.");
                ServerMachines.Remove(MachineName ?? "");
                ServerMachines.Add(machineName);
                Registered = true;
                ServerName = serverName;
                ServerPort = serverPort;
                MachineGuid = Guid.NewGuid();
                MachineName = machineName;
                UserName = userName;
                ClientVersion = clientVersion;
                Features = features;
                Address = new[] { street, city, postalCode, state, country, mobileNumber, notes };
                // The server tells the client its name and team through the blackboard.
                mk_Blackboard[k_ClassPath<MachineInfo.Name>.FN] = new r_Expirable(machineName);
                mk_Blackboard[k_ClassPath<TeamInfo.Name>.FN] = new r_Expirable(userName);
            }
            Record("registered " + machineName + " at " + serverName + ":" + serverPort, delegate { });
        }

        public void Register(string userName, string password, string serverName, int serverPort, string machineName, string street, string city,
            string postalCode, string state, string country, string mobileNumber, ClientProductFeatures features, string notes, bool replaceIfNameExists)
        {
            Register(userName, password, serverName, serverPort, machineName, street, city, postalCode, state, country, mobileNumber, null, features, notes, replaceIfNameExists);
        }

        public void Unregister(string userName, string password)
        {
            lock (mk_Lock)
            {
                if (!Registered)
                    throw new FaultException<int>(115, "The machine is not registered.");
                CheckAccount(userName, password);
                if (userName != UserName)
                    throw new FaultException<int>(117, "The user may not unregister this machine.");
                ServerMachines.Remove(MachineName);
                Registered = false;
                MachineName = null;
                mk_Blackboard.Remove(k_ClassPath<MachineInfo.Name>.FN);
                mk_Blackboard.Remove(k_ClassPath<TeamInfo.Name>.FN);
            }
            Record("unregistered", delegate { });
        }

        void CheckAccount(string as_UserName, string as_Password)
        {
            string ls_Password;
            if (as_UserName == null || !Accounts.TryGetValue(as_UserName, out ls_Password) || ls_Password != as_Password)
                throw new FaultException<int>(104, "Wrong user name or password.");
        }

        public bool TryGetDialupInfoAndAutoDial(out k_DialupConnectionInfo connectionInfo, out bool autoDial)
        {
            lock (mk_Lock)
            {
                connectionInfo = mk_Dialup ?? new k_DialupConnectionInfo();
                autoDial = mb_AutoDial;
                return mk_Dialup != null;
            }
        }

        public void SetDialupInfoAndAutoDial(k_DialupConnectionInfo connectionInfo, bool autoDial)
        {
            Record("dial-up " + connectionInfo.Name + (autoDial ? " (auto-dial)" : ""), () => { mk_Dialup = connectionInfo; mb_AutoDial = autoDial; });
        }

        #endregion

        #region IAppTrackerService

        public void NotifyEvent(string source, e_SystemActivityEvent activityEvent)
        {
            Record("event " + source + " " + activityEvent, () => Events.Add(new KeyValuePair<string, e_SystemActivityEvent>(source, activityEvent)));
        }

        public void NotifyConfigurationChanged(string application, string configurationPath, string description)
        {
            Record("configuration " + application + " " + configurationPath, () => Configurations[application] = configurationPath);
        }

        public DateTime? GetRunningStateStamp(string application)
        {
            DateTime ldt_Stamp;
            lock (mk_Lock)
                return RunningStates.TryGetValue(application, out ldt_Stamp) ? ldt_Stamp : (DateTime?)null;
        }

        public void NotifyRunningState(string application)
        {
            Record("running " + application, () => RunningStates[application] = DateTime.UtcNow);
        }

        public void RemoveRunningState(string application)
        {
            Record("stopped " + application, () => RunningStates.Remove(application));
        }

        public void NotifyCrashed(string application)
        {
            Record("crashed " + application, () => CrashedApplications.Add(application));
        }

        public void NotifyIdle(string application)
        {
            Record("idle " + application, () => IdleApplications.Add(application));
        }

        public void NotiryIdleResumed(string application)
        {
            Record("busy " + application, () => IdleApplications.Remove(application));
        }

        #endregion

        #region IHeatMapService

        public void Initialize(string[] urls, int screenWidth, int screenHeight)
        {
            Record("heat map " + string.Join(" ", urls ?? new string[0]), () => { HeatmapUrls = urls; HeatmapScreen = new System.Drawing.Size(screenWidth, screenHeight); });
        }

        public void MakeScreenshot(string url)
        {
            Record("screenshot " + url, () => Screenshots.Add(url));
        }

        public void AddHitPoint(string url, int x, int y)
        {
            Record("hit " + url + " " + x + "," + y, () => HitPoints.Add(Tuple.Create(url, x, y)));
        }

        #endregion

        #region IBlackboardService, IBlackboardSubscriptionService

        static bool Matches(string as_Key, string as_Pattern)
        {
            return as_Pattern.EndsWith("*") ? as_Key.StartsWith(as_Pattern.Substring(0, as_Pattern.Length - 1), StringComparison.Ordinal) : as_Key == as_Pattern;
        }

        public bool TryGetItem(string key, out r_Expirable item)
        {
            lock (mk_Lock)
                return mk_Blackboard.TryGetValue(key, out item) && item.ExpirationTime > DateTime.UtcNow;
        }

        public KeyValuePair<string, r_Expirable>[] FindAllItems(string keySearchPattern)
        {
            lock (mk_Lock)
                return mk_Blackboard.Where(p => Matches(p.Key, keySearchPattern) && p.Value.ExpirationTime > DateTime.UtcNow).ToArray();
        }

        public bool ContainsKey(string key)
        {
            r_Expirable lr_Item;
            return TryGetItem(key, out lr_Item);
        }

        public void SetItem(string key, r_Expirable item)
        {
            Record("blackboard " + key + " = " + item.Value, () => mk_Blackboard[key] = item);
            Changed(key, item);
        }

        public int RemoveAllItems(string keySearchPattern)
        {
            string[] lk_Keys;
            lock (mk_Lock)
            {
                lk_Keys = mk_Blackboard.Keys.Where(k => Matches(k, keySearchPattern)).ToArray();
                foreach (string ls_Key in lk_Keys)
                    mk_Blackboard.Remove(ls_Key);
            }
            foreach (string ls_Key in lk_Keys)
                Changed(ls_Key, new r_Expirable(null));
            return lk_Keys.Length;
        }

        /// <summary>Calls back the listeners of the key; a listener that is gone is dropped.</summary>
        void Changed(string as_Key, r_Expirable ar_Item)
        {
            KeyValuePair<string, IBlackboardSubscriptionCallback>[] lk_Listeners;
            lock (mk_Lock)
                lk_Listeners = mk_Listeners.Where(l => l.Key == as_Key).ToArray();
            foreach (var lk_Listener in lk_Listeners)
            {
                try
                {
                    lk_Listener.Value.ItemChanged(as_Key, ar_Item);
                }
                catch (Exception)
                {
                    lock (mk_Lock)
                        mk_Listeners.Remove(lk_Listener);
                }
            }
        }

        public void Subscribe(string key)
        {
            var lk_Callback = OperationContext.Current.GetCallbackChannel<IBlackboardSubscriptionCallback>();
            Record("listener " + key, () => mk_Listeners.Add(new KeyValuePair<string, IBlackboardSubscriptionCallback>(key, lk_Callback)));
        }

        public void Unsubscribe(string key)
        {
            var lk_Callback = OperationContext.Current.GetCallbackChannel<IBlackboardSubscriptionCallback>();
            Record("listener removed " + key, () => mk_Listeners.RemoveAll(l => l.Key == key && l.Value == lk_Callback));
        }

        /// <summary>The keys that have listeners.</summary>
        public string[] ListenedKeys
        {
            get { lock (mk_Lock) return mk_Listeners.Select(l => l.Key).ToArray(); }
        }

        #endregion

        #region IMessageLogService

        public void WriteWithDateTime(short type, DateTime time, e_LogLevel level, string facility, string text, Dictionary<string, string> parameters)
        {
            Record("message " + level + " " + facility + ": " + text, () => Messages.Add(new k_LogEntry { Type = type, Time = time, Level = level, Facility = facility, Text = text, Parameters = parameters }));
        }

        #endregion

        #region IClientJobService

        /// <summary>Queues a job of the server for the application; returns its id.</summary>
        public string AddJob(string as_Method, Dictionary<string, string> ak_Params)
        {
            string ls_Id = null;
            Record("job " + as_Method, () => mk_Jobs.Add(new k_Job { Id = ls_Id = (++mi_JobId).ToString(), Method = as_Method, Params = ak_Params }));
            return ls_Id;
        }

        public k_Job[] PollJobs(string application)
        {
            lock (mk_Lock)
            {
                k_Job[] lk_Jobs = mk_Jobs.ToArray();
                mk_Jobs.Clear();
                return lk_Jobs;
            }
        }

        public void SendJobResult(string jobId, int errorCode, string errorMessage)
        {
            Record("job " + jobId + " result " + errorCode + " " + errorMessage, () => JobResults[jobId] = new KeyValuePair<int, string>(errorCode, errorMessage));
        }

        #endregion

        public void Dispose()
        {
            mk_Host.Dispose();
            Watchdog.Dispose();
        }
    }
}
