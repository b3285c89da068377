/*
 * Builds the common application data folder from CustomActionData and logs the previous version's
 * folder inside it. It then hands the folder and both versions to
 * CopyLegacyUserSettingsAndLogsRunner, whose Execute result becomes the action's result.
 */
using System.IO;
using Setup.CustomActions.Runners;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionMigrateLegacyFolderStructure
    {
        [CustomAction]
        public static ActionResult CopyLegacyUserSettingsAndLogs(Session session)
        {
            // The path is CommonAppDataFolder\COMPANY\APPNAMESTATION; the previous installation is
            // this path plus the PREVIOUSVERSION value, as logged below.
            var commonAppDataPath = Path.Combine(session.CustomActionData["CommonAppDataFolder"], session.CustomActionData["COMPANY"], session.CustomActionData["APPNAMESTATION"]);
            var previousInstalledVersion = session.CustomActionData["PREVIOUSVERSION"];
            var currentVersion = session.CustomActionData["CURRENTVERSION"];

            session.Log($"{nameof(CopyLegacyUserSettingsAndLogs)}: Executing legacy migration on previous installation: " + commonAppDataPath + "\\" + previousInstalledVersion);

            return new CopyLegacyUserSettingsAndLogsRunner(session, commonAppDataPath, previousInstalledVersion, currentVersion).Execute();
        }
    }
}
