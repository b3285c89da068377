/*
 * Lets the installer relaunch the client after an upgrade if it was open. IsClientRunning writes
 * DWORD 1 to ClientClosedDuringUpgrade under the station registry path when a process named
 * AcsClient exists. ReadAndResetClientClosed, run later, turns that marker into LAUNCHCLIENT = "1"
 * and deletes it. The registry value carries the flag between the two actions, so IsClientRunning
 * must run first.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using Microsoft.Win32;

using Setup.CustomActions.Extensions;
using Setup.CustomActions.Util;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRestartClient
    {
        private const string ClientProcessName = "AcsClient";
        private const string RegistryClientClosedName = "ClientClosedDuringUpgrade";

        [CustomAction]
        public static ActionResult ReadAndResetClientClosed(Session session)
        {
            // A missing value fails the "1" check and leaves LAUNCHCLIENT unset.
            var registryClosedValue = Convert.ToString(session.GetRegistryValue(RegistryPaths.AcsStationRegPath, RegistryClientClosedName), CultureInfo.InvariantCulture);

            if (string.Equals(registryClosedValue, "1", StringComparison.InvariantCultureIgnoreCase))
            {
                session["LAUNCHCLIENT"] = "1";
                // Deleting the marker makes it act only once, so a later install does not relaunch
                // the client because of an earlier upgrade.
                session.DeleteRegistryValue(RegistryPaths.AcsStationRegPath, RegistryClientClosedName, RegistryHive.LocalMachine);
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult IsClientRunning(Session session)
        {
            if (IsProcessRunning(session, ClientProcessName))
                session.WriteValueToRegistry(RegistryPaths.AcsStationRegPath, RegistryClientClosedName, 1, RegistryValueKind.DWord);

            return ActionResult.Success;
        }

        private static bool IsProcessRunning(Session session, string processName)
        {
            if (Process.GetProcessesByName(processName).Any())
            {
                session.Log("'" + processName + "' is running.");
                return true;
            }
            else
            {
                session.Log("'" + processName + "' is not running.");
                return false;
            }
        }
    }
}
