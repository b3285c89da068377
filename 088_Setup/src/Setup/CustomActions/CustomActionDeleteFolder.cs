/*
 * Four custom actions each recursively remove a folder belonging to the version named in
 * PREVIOUSVERSION, reading every input from CustomActionData. The targets are
 * CommonAppDataFolder\COMPANY\APPNAMESTATION\<version>, and under INSTALLFOLDER the folders Client
 * <version>, Core\Server <version> and Installer <version>. Each returns Success after deleting
 * and NotExecuted when the folder does not exist. Any exception from the delete propagates out of
 * the action.
 */
namespace Setup.CustomActions
{
    using System.IO;
    using WixToolset.Dtf.WindowsInstaller;

    public static class CustomActionDeleteFolder
    {
        [CustomAction]
        public static ActionResult DeletePreviousSettingsFolder(Session session)
        {
            var dirSeparator = Path.DirectorySeparatorChar;
            // Joins the five parts with the platform separator; for example, D:\Data, Co, App and
            // 1.2 give D:\Data\Co\App\1.2.
            var path = string.Format(
                "{0}{1}{2}", session.CustomActionData["CommonAppDataFolder"], dirSeparator, session.CustomActionData["COMPANY"]) +
                string.Format(
                "{0}{1}{2}{3}", dirSeparator, session.CustomActionData["APPNAMESTATION"], dirSeparator, session.CustomActionData["PREVIOUSVERSION"]);

            if (Directory.Exists(path))
            {
                // Deletes the whole tree, including files and subfolders. An exception, such as
                // one caused by a locked file, leaves the action uncaught rather than being
                // logged.
                Directory.Delete(path, true);
                session.Log("DeletePreviousSettingsFolder: Deleted previous user settings with path: " + path);
                return ActionResult.Success;
            }

            // A missing folder is reported as NotExecuted rather than as a failure.
            return ActionResult.NotExecuted;
        }

        [CustomAction]
        public static ActionResult DeletePreviousClientFolder(Session session)
        {
            // The folder name is "Client " plus the previous version, for example
            // INSTALLFOLDER\Client 1.2.
            var path = Path.Combine(session.CustomActionData["INSTALLFOLDER"], "Client " + session.CustomActionData["PREVIOUSVERSION"]);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
                session.Log("DeletePreviousClientFolder: Deleted previous client folder with path: " + path);
                return ActionResult.Success;
            }

            return ActionResult.NotExecuted;
        }

        [CustomAction]
        public static ActionResult DeletePreviousServerFolder(Session session)
        {
            // The server folder sits one level deeper, under Core, for example
            // INSTALLFOLDER\Core\Server 1.2.
            var path = Path.Combine(session.CustomActionData["INSTALLFOLDER"], "Core", "Server " + session.CustomActionData["PREVIOUSVERSION"]);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
                session.Log("DeletePreviousServerFolder: Deleted previous server folder with path: " + path);
                return ActionResult.Success;
            }

            return ActionResult.NotExecuted;
        }

        [CustomAction]
        public static ActionResult DeletePreviousInstallerFolder(Session session)
        {
            // Follows the same pattern for the installer folder, for example
            // INSTALLFOLDER\Installer 1.2.
            var path = Path.Combine(session.CustomActionData["INSTALLFOLDER"], "Installer " + session.CustomActionData["PREVIOUSVERSION"]);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
                session.Log("DeletePreviousInstallerFolder: Deleted previous installer folder with path: " + path);
                return ActionResult.Success;
            }

            return ActionResult.NotExecuted;
        }
    }
}
