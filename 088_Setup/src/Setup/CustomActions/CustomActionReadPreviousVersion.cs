/*
 * Looks up the display version of a previous install in the Windows uninstall registry and stores
 * it in the PREVIOUSVERSION session property. It returns NotExecuted when SETUPID is not a GUID or
 * no version is found.
 */
using System;
using System.Globalization;

using Microsoft.Win32;

using Setup.CustomActions.Extensions;
using Setup.CustomActions.Util;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionReadPreviousVersion
    {
        private const string DisplayVersion = "DisplayVersion";
        private const string RegistryUninstallExeListPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}_is1";

        [CustomAction]
        public static ActionResult GetPreviousVersion(Session session)
        {
            if (Guid.TryParse(session["SETUPID"], out var upgradeCode))
            {
                // Format "B" writes the GUID in braces, so the key read ends in \{guid}_is1.
                var previousVersion = session.GetRegistryKeyValue(string.Format(CultureInfo.InvariantCulture, RegistryUninstallExeListPath, upgradeCode.ToString("B")), DisplayVersion);

                if (!string.IsNullOrEmpty(previousVersion))
                {
                    session["PREVIOUSVERSION"] = previousVersion.Split('.').Length == 4 ? previousVersion.RemoveLastPart('.') : previousVersion;
                    return ActionResult.Success;
                }
            }

            return ActionResult.NotExecuted;
        }
    }
}
