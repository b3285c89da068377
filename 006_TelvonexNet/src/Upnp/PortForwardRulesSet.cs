/*
 * Keeps port forward rules in a list and looks them up by local endpoint or external port,
 * returning the first match or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.Core.Logging;

namespace Telvonex.Net.Upnp
{
    public class PortForwardRulesSet
    {
        private readonly List<PortForwardRule> rules = new List<PortForwardRule>();
        /// <summary>
        /// Returns the list count boxed as an object.
        /// </summary>
        public object Count
        {
            get
            {
                return rules.Count;
            }
        }

        public void Add(PortForwardRule rule)
        {
            rules.Add(rule);
        }

        public PortForwardRule RuleForLocalEndpoint(IPEndPoint endpoint)
        {
            // Compares the endpoint address as a string and the internal port; the protocol is
            // ignored, so when a TCP and a UDP rule share both, the one added first is returned.
            return rules.FirstOrDefault(
                rule => rule.ClientIp == endpoint.Address.ToString() && rule.InternalPort == endpoint.Port);
        }

        public PortForwardRule RuleForExternalPort(int port)
        {
            return rules.FirstOrDefault(rule => rule.ExternalPort == port);
        }
        /// <summary>
        /// Returns true once the delete request for the first matching rule is sent. It returns
        /// false without contacting the router when no rule matches. The rule stays in this list
        /// either way.
        /// </summary>
        public bool DeleteRuleIfItExists(RouterConfigurator router, int externalPort)
        {
            PortForwardRule rule = RuleForExternalPort(externalPort);
            if (rule != null)
            {
                Log.Info("Rule for external port {0} was deleted.", externalPort);
                router.DeleteForwardingRule(rule);
                return true;
            }
            return false;
        }
    }
}
