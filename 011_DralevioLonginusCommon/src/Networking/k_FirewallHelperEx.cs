/*
 * Replaces the profile-based exceptions with rules in the newer firewall policy API. Each logical
 * exception is two inbound allow rules, one for TCP and one for UDP, named "<application>: inbound
 * TCP traffic" and "<application>: inbound UDP traffic". The public methods loop over both
 * protocols, and the private overloads build the matching name. Because the class lists
 * IFirewallHelper again, calls through that interface reach these hiding members rather than the
 * base ones. ExceptionsNotAllowed and FirewallEnabled still come from the base profile. The policy
 * object is created lazily and cached per instance.
 */
using FireWallTlb;
using System;

namespace Dralevio.Longinus.Common.Networking
{
    public class k_FirewallHelperEx : k_FirewallHelper, IFirewallHelper
    {
        const int NET_FW_EDGE_TRAVERSAL_TYPE_DENY = 0;
        const int NET_FW_EDGE_TRAVERSAL_TYPE_ALLOW = 1;
        const int NET_FW_EDGE_TRAVERSAL_TYPE_DEFER_TO_APP = 2;
        const int NET_FW_EDGE_TRAVERSAL_TYPE_DEFER_TO_USER = 3;

        private INetFwPolicy2 mk_Policy;
        /// <summary>
        /// The policy is created on first use and reused, as with the base profile.
        /// </summary>
        private INetFwPolicy2 Policy
        {
            get
            {
                if(mk_Policy == null)
                {
                    mk_Policy = (INetFwPolicy2)new NetFwPolicy2();
                }
                return mk_Policy;
            }
        }

        private void AddException(string as_ApplicationName, string as_ProcessImageFileName, bool ab_EdgeTraversal, NET_FW_IP_PROTOCOL_ ae_ProtocolType)
        {
            INetFwRule loc_FirewallRule = (INetFwRule)new NetFwRule();

            string lk_ProtocolName;
            // Maps the protocol to the text used in both the rule name and the description. Any
            // value other than UDP or TCP becomes "TCP/UDP". RemoveException and HasException
            // repeat the same mapping so the names match.
            switch(ae_ProtocolType)
            {
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP:
                    lk_ProtocolName = "UDP";
                    break;

                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP:
                    lk_ProtocolName = "TCP";
                    break;

                default:
                    lk_ProtocolName = "TCP/UDP";
                    break;

            }

            loc_FirewallRule.Name = as_ApplicationName + ": inbound " + lk_ProtocolName + " traffic";
            loc_FirewallRule.Description = "Allow " + as_ApplicationName +
                " to receive \r\ninbound traffic for " + lk_ProtocolName +
                " protocol from remote machines located within your network as well as " +
                "\r\nfrom the Internet (i.e from outside of your Edge device like Firewall or NAT)";

            loc_FirewallRule.Grouping = "SiteRemote Client";
            loc_FirewallRule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            loc_FirewallRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            loc_FirewallRule.ApplicationName = as_ProcessImageFileName;
            // The protocol number is the enum value itself.
            loc_FirewallRule.Protocol = (int)ae_ProtocolType;
            // int.MaxValue sets every bit below the sign bit, so the rule applies to each firewall
            // profile flag.
            loc_FirewallRule.Profiles = int.MaxValue;
            loc_FirewallRule.Enabled = true;

            // Rules that support the newer interface defer edge traversal to the application
            // (value 2). Otherwise the older boolean simply enables edge traversal.
            INetFwRule2 loc_FirewallRule2 = loc_FirewallRule as INetFwRule2;
            if (loc_FirewallRule2 != null)
            {
                loc_FirewallRule2.EdgeTraversalOptions = NET_FW_EDGE_TRAVERSAL_TYPE_DEFER_TO_APP;
            }
            else
            {
                loc_FirewallRule.EdgeTraversal = true;
            }

            Policy.Rules.Add(loc_FirewallRule);
        }

        private void RemoveException(string as_ApplicationName, NET_FW_IP_PROTOCOL_ ae_ProtocolType)
        {
            string lk_ProtocolName;
            switch(ae_ProtocolType)
            {
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP:
                    lk_ProtocolName = "UDP";
                    break;

                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP:
                    lk_ProtocolName = "TCP";
                    break;

                default:
                    lk_ProtocolName = "TCP/UDP";
                    break;

            }

            string lk_RuleName = as_ApplicationName + ": inbound " + lk_ProtocolName + " traffic";
            // Removes the rule by name; with the names built above, one call per protocol clears
            // both rules.
            Policy.Rules.Remove(lk_RuleName);
        }

        private bool HasException(string as_ApplicationName, NET_FW_IP_PROTOCOL_ ae_ProtocolType)
        {
            string lk_ProtocolName;
            switch(ae_ProtocolType)
            {
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP:
                    lk_ProtocolName = "UDP";
                    break;

                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP:
                    lk_ProtocolName = "TCP";
                    break;

                default:
                    lk_ProtocolName = "TCP/UDP";
                    break;

            }

            string lk_RuleName = as_ApplicationName + ": inbound " + lk_ProtocolName + " traffic";
            // A name lookup that fails is caught by the public HasException, which then reports
            // false.
            return Policy.Rules.Item(lk_RuleName) != null;
        }

        public new void AddException(string as_ApplicationName, string as_ProcessImageFileName)
        {
            // Adds two rules: for application Foo, this adds "Foo: inbound TCP traffic" and "Foo:
            // inbound UDP traffic" for the same image path.
            AddException(as_ApplicationName, as_ProcessImageFileName, true, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
            AddException(as_ApplicationName, as_ProcessImageFileName, true, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP);
        }

        public new bool HasException(string as_ApplicationName)
        {
            try
            {
                bool tcpResult = HasException(as_ApplicationName, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
                bool udpResult = HasException(as_ApplicationName, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP);
                // Both rules must exist; a TCP rule alone reports no exception.
                return tcpResult && udpResult;
            }
            catch
            {
                return false;
            }
        }

        public new void RemoveException(string as_ApplicationName)
        {
            RemoveException(as_ApplicationName, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
            RemoveException(as_ApplicationName, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP);
        }
    }
}
