/*
 * Removes one Windows Firewall rule, named by the FirewallRuleName custom action data entry, with
 * netsh advfirewall. It first runs a show rule command. Only when that returns true does it run
 * delete, through the admin variant of ProcessUtil. A rule that is not found ends in Success; a
 * missing name entry or a failed delete returns Failure.
 */
using System;
using System.Globalization;

using Setup.CustomActions.Util;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRemoveFirewallRule
    {
        private const string FirewallRuleNameSessionProperty = "FirewallRuleName";
        private const string Filename = "netsh";
        private const string ShowCommandBase = @"advfirewall firewall show rule name=""{0}""";
        private const string RemoveCommandBase = @"advfirewall firewall delete rule name=""{0}""";
        /// <summary>
        /// Both netsh calls pass this same five-second limit to ProcessUtil.
        /// </summary>
        private static readonly TimeSpan TimeOut = TimeSpan.FromSeconds(5);

        [CustomAction]
        public static ActionResult TryRemoveFirewallRule(Session session)
        {
            if (!session.CustomActionData.TryGetValue(FirewallRuleNameSessionProperty, out var fwRuleName))
            {
                session.Log("Could not find Firewall Rule Name in Session");
                return ActionResult.Failure;
            }

            session.Log("Searching for Firewall Rule with Name {0}", fwRuleName);

            if (FirewallRuleExists(session, fwRuleName))
            {
                session.Log("Removing Firewall Rule with Name {0}", fwRuleName);
                if (!RemoveFirewallRule(session, fwRuleName))
                {
                    return ActionResult.Failure;
                }
            }

            return ActionResult.Success;
        }

        private static bool FirewallRuleExists(Session session, string fwRulename)
        {
            return ProcessUtil.TryRunProcess(session, Filename, string.Format(CultureInfo.InvariantCulture, ShowCommandBase, StripQuotes(fwRulename)), TimeOut);
        }

        private static bool RemoveFirewallRule(Session session, string fwRulename)
        {
            return ProcessUtil.TryRunProcessAsAdmin(session, Filename, string.Format(CultureInfo.InvariantCulture, RemoveCommandBase, StripQuotes(fwRulename)), TimeOut);
        }

        /// <summary>
        /// Double quotes are removed because the name is placed inside name="..." in the netsh
        /// arguments; a null name stays null.
        /// </summary>
        private static string StripQuotes(string fwRulename)
        {
            return fwRulename?.Replace("\"", string.Empty);
        }
    }
}
