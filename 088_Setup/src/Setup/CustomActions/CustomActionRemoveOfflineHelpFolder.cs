/*
 * Deletes the previous client version's Help folder and everything inside it, with INSTALLFOLDER
 * and PREVIOUSVERSION taken from the custom action data.
 */
using System;
using System.IO;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRemoveOfflineHelpFolder
    {
        private const string HelpFolder = "HELPFOLDER";

        [CustomAction]
        public static ActionResult RemoveOfflineHelpFolderClient(Session session)
        {
            // With INSTALLFOLDER C:\App and PREVIOUSVERSION 5.2, the path is C:\App\Core\Client
            // 5.2\Help.
            var folder = Path.Combine(session.CustomActionData["INSTALLFOLDER"], "Core", "Client " + session.CustomActionData["PREVIOUSVERSION"], "Help");

            session.Log(nameof(RemoveOfflineHelpFolderClient) + ": Removing previous version help folder: " + folder);

            // A missing folder returns NotExecuted, which keeps "nothing to delete" apart from a
            // failed delete.
            if (!Directory.Exists(folder))
            {
                session.Log(nameof(RemoveOfflineHelpFolderClient) + ": Canceled removing previous version help folder, no folder found: " + folder);
                return ActionResult.NotExecuted;
            }

            try
            {
                Directory.Delete(folder, true);
                session.Log(nameof(RemoveOfflineHelpFolderClient) + ": Successfully deleted folder: " + folder);
                return ActionResult.Success;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log(nameof(RemoveOfflineHelpFolderClient) + $": Failed to delete folder: {ex}");
                return ActionResult.Failure;
            }
        }
    }
}
