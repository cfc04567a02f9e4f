// Stand-in for the Windows Firewall type library: the interfaces, classes and enums that
// Dralevio.Longinus.Common.Networking.k_FirewallHelper(Ex) call. There is no Windows Firewall
// here; the rules and authorized applications live in this process only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FireWallTlb
{
    public enum NET_FW_IP_PROTOCOL_ { NET_FW_IP_PROTOCOL_TCP = 6, NET_FW_IP_PROTOCOL_UDP = 17, NET_FW_IP_PROTOCOL_ANY = 256 }
    public enum NET_FW_IP_VERSION_ { NET_FW_IP_VERSION_V4 = 0, NET_FW_IP_VERSION_V6 = 1, NET_FW_IP_VERSION_ANY = 2 }
    public enum NET_FW_SCOPE_ { NET_FW_SCOPE_ALL = 0, NET_FW_SCOPE_LOCAL_SUBNET = 1, NET_FW_SCOPE_CUSTOM = 2 }
    public enum NET_FW_RULE_DIRECTION_ { NET_FW_RULE_DIR_IN = 1, NET_FW_RULE_DIR_OUT = 2 }
    public enum NET_FW_ACTION_ { NET_FW_ACTION_BLOCK = 0, NET_FW_ACTION_ALLOW = 1 }

    public interface INetFwAuthorizedApplication
    {
        string Name { get; set; }
        string ProcessImageFileName { get; set; }
        NET_FW_IP_VERSION_ IpVersion { get; set; }
        NET_FW_SCOPE_ Scope { get; set; }
        bool Enabled { get; set; }
    }

    public interface INetFwAuthorizedApplications : IEnumerable
    {
        void Add(INetFwAuthorizedApplication app);
        void Remove(string imageFileName);
    }

    public interface INetFwProfile
    {
        bool FirewallEnabled { get; }
        bool ExceptionsNotAllowed { get; }
        INetFwAuthorizedApplications AuthorizedApplications { get; }
    }

    public interface INetFwPolicy
    {
        INetFwProfile CurrentProfile { get; }
    }

    public interface INetFwMgr
    {
        INetFwPolicy LocalPolicy { get; }
    }

    public interface INetFwRule
    {
        string Name { get; set; }
        string Description { get; set; }
        string ApplicationName { get; set; }
        string Grouping { get; set; }
        int Protocol { get; set; }
        int Profiles { get; set; }
        NET_FW_RULE_DIRECTION_ Direction { get; set; }
        NET_FW_ACTION_ Action { get; set; }
        bool Enabled { get; set; }
        bool EdgeTraversal { get; set; }
    }

    public interface INetFwRule2 : INetFwRule
    {
        int EdgeTraversalOptions { get; set; }
    }

    public interface INetFwRules : IEnumerable
    {
        void Add(INetFwRule rule);
        void Remove(string name);
        INetFwRule Item(string name);
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
    }

    public class NetFwAuthorizedApplication : INetFwAuthorizedApplication
    {
        public string Name { get; set; }
        public string ProcessImageFileName { get; set; }
        public NET_FW_IP_VERSION_ IpVersion { get; set; }
        public NET_FW_SCOPE_ Scope { get; set; }
        public bool Enabled { get; set; }
    }

    public class NetFwRule : INetFwRule2
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ApplicationName { get; set; }
        public string Grouping { get; set; }
        public int Protocol { get; set; }
        public int Profiles { get; set; }
        public NET_FW_RULE_DIRECTION_ Direction { get; set; }
        public NET_FW_ACTION_ Action { get; set; }
        public bool Enabled { get; set; }
        public bool EdgeTraversal { get; set; }
        public int EdgeTraversalOptions { get; set; }
    }

    /// <summary>
    /// The firewall of this process: enabled, exceptions allowed.
    /// </summary>
    public class NetFwMgr : INetFwMgr, INetFwPolicy, INetFwProfile, INetFwAuthorizedApplications
    {
        private static readonly List<INetFwAuthorizedApplication> Applications = new List<INetFwAuthorizedApplication>();

        public INetFwPolicy LocalPolicy { get { return this; } }
        public INetFwProfile CurrentProfile { get { return this; } }
        /// <summary>
        /// Fixed values in this stub; on Windows both follow the firewall settings of the current
        /// profile.
        /// </summary>
        public bool FirewallEnabled { get { return true; } }
        public bool ExceptionsNotAllowed { get { return false; } }
        public INetFwAuthorizedApplications AuthorizedApplications { get { return this; } }

        public void Add(INetFwAuthorizedApplication app)
        {
            lock (Applications)
            {
                Applications.RemoveAll(a => a.ProcessImageFileName == app.ProcessImageFileName);
                Applications.Add(app);
            }
        }

        public void Remove(string imageFileName)
        {
            lock (Applications)
                Applications.RemoveAll(a => a.ProcessImageFileName == imageFileName);
        }

        public IEnumerator GetEnumerator()
        {
            lock (Applications)
                return Applications.ToList().GetEnumerator();
        }
    }

    public class NetFwPolicy2 : INetFwPolicy2, INetFwRules
    {
        private static readonly List<INetFwRule> AllRules = new List<INetFwRule>();

        public INetFwRules Rules { get { return this; } }

        public void Add(INetFwRule rule)
        {
            lock (AllRules)
                AllRules.Add(rule);
        }

        public void Remove(string name)
        {
            lock (AllRules)
            {
                int index = AllRules.FindIndex(r => r.Name == name);
                if (index >= 0)
                    AllRules.RemoveAt(index);
            }
        }

        /// <summary>
        /// A name that no rule has gives null in this stub, unlike Windows, where Item throws
        /// (FileNotFoundException through COM interop).
        /// </summary>
        public INetFwRule Item(string name)
        {
            lock (AllRules)
                return AllRules.FirstOrDefault(r => r.Name == name);
        }

        public IEnumerator GetEnumerator()
        {
            lock (AllRules)
                return AllRules.ToList().GetEnumerator();
        }
    }
}
