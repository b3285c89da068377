/*
 * Deletes the client's Windows Firewall rules by running PowerShell once per display-name pattern
 * and piping every matching rule into Remove-NetFirewallRule. The action succeeds only when both
 * patterns report success. TryRemoveFirewallRuleByPattern logs and returns false on an empty
 * pattern, a non-zero exit code or a non-fatal exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRemoveClientFirewallRules
    {
        /// <summary>
        /// Each * is a wildcard for PowerShell's -like operator, so one pattern matches every rule
        /// whose name begins and ends with these texts.
        /// </summary>
        private const string ClientApplicationFirewallRuleNamePattern = "Contoso Camera Station Client*Application Rule";
        private const string ClientRemoteAccessV2ProxyFirewallRuleNamePattern = "Contoso Camera Station Client*Secure Remote Access v2 Proxy Rule";
        private const int TimeOut = 5000;

        [CustomAction]
        public static ActionResult RemoveClientApplicationFirewallRules(Session session)
        {
            // Both removals run while the list is built, before All is checked, so a failure on
            // the first pattern does not skip the second.
            var success = new List<bool>
                          {
                              TryRemoveFirewallRuleByPattern(session, ClientApplicationFirewallRuleNamePattern),
                              TryRemoveFirewallRuleByPattern(session, ClientRemoteAccessV2ProxyFirewallRuleNamePattern)
                          }.All(removed => removed);

            return success ? ActionResult.Success : ActionResult.Failure;
        }

        private static bool TryRemoveFirewallRuleByPattern(Session session, string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                session.Log(nameof(TryRemoveFirewallRuleByPattern) + ": Removing firewall rules failed, invalid pattern");
                return false;
            }

            session.Log(nameof(TryRemoveFirewallRuleByPattern) + ": Removing firewall rules with pattern '" + pattern + "'");

            var psi = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = "-Command \"Get-NetFirewallRule | Where-Object {$_.DisplayName -like '" + pattern + "'} | Remove-NetFirewallRule\"",
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };

            try
            {
                using (var process = Process.Start(psi))
                {
                    // When Process.Start returns null, no exit code is checked and the method
                    // falls through to the success log.
                    if (process != null)
                    {
                        using (var ms = process.StandardError)
                        {
                            // Standard error is read to the end before waiting, so the child
                            // cannot block on a full pipe; ReadToEnd only returns once the stream
                            // closes.
                            string errorMessage = ms.ReadToEnd();

                            // TimeOut is in milliseconds, so the wait lasts at most 5 seconds.
                            process.WaitForExit(TimeOut);

                            if (process.ExitCode != 0)
                            {
                                session.Log(nameof(TryRemoveFirewallRuleByPattern) + ": Removing client firewall rules failed because the process returned an error or timed out: " + errorMessage);
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"{nameof(TryRemoveFirewallRuleByPattern)}: Removing firewall rules failed, exception: {ex}");
                return false;
            }
            
            session.Log(nameof(TryRemoveFirewallRuleByPattern) + ": Removed firewall rules with pattern '" + pattern + "'");

            return true;
        }
    }
}
