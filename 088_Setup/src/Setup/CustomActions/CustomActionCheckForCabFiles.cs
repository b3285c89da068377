/*
 * Sets the installer property CAB_PRESENT to "1" when the folder named by SourceDir holds at least
 * one .cab file at its top level. An empty SourceDir, no match or an exception only adds a log
 * entry and leaves the property as it was. The action reports Success in every case.
 */
namespace Setup.CustomActions
{
    using System;
    using System.IO;
    using System.Linq;
    using WixToolset.Dtf.WindowsInstaller;

    public static class CustomActionCheckForCabFiles
    {
        private const string CabPresentProperty = "CAB_PRESENT";

        [CustomAction]
        public static ActionResult CheckForCabFiles(Session session)
        {
            // The property is only set here, never cleared, so a value present before the action
            // survives a negative result.
            if (CheckCabFilePresence(session))
            {
                session[CabPresentProperty] = "1";
            }

            return ActionResult.Success;
        }

        private static bool CheckCabFilePresence(Session session)
        {
            var sourceCabinetDirectory = session["SourceDir"];
            if (string.IsNullOrEmpty(sourceCabinetDirectory))
            {
                session.Log("SourceDir property is empty. Cannot determine MSI location.");
                return false;
            }

            session.Log($"Searching for any .cab file in: {sourceCabinetDirectory}");
            try
            {
                // Subfolders are not searched; Any only tells whether the returned list is
                // non-empty.
                var cabFileExists = Directory.GetFiles(sourceCabinetDirectory, "*.cab", SearchOption.TopDirectoryOnly).Any();
                if (cabFileExists)
                {
                    return true;
                }

                session.Log($"No .cab files found in '{sourceCabinetDirectory}'.");
                return false;
            }
            catch (Exception ex)
            {
                session.Log($"An unexpected error occurred while checking for .cab files: {ex.Message}.");
                return false;
            }
        }
    }
}
