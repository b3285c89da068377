/*
 * Replaces an Unknown current or last-used workspace in the application settings with
 * CameraManagement, so both hold a concrete workspace after this runs.
 */
namespace Client.Configuration.Application.Settings.Acm
{
    using Client.Application.Workspace;
    using Client.Properties;

    public static class AcmDefaultSettings
    {
        public static void LoadDefaultSettings()
        {
            // Each setting is checked on its own, and any value other than Unknown is kept
            // unchanged.
            if (Settings.Default.CurrentWorkspace == WorkspaceIdentifier.Unknown)
            {
                Settings.Default.CurrentWorkspace = WorkspaceIdentifier.CameraManagement;
            }

            if (Settings.Default.LastUsedWorkspace == WorkspaceIdentifier.Unknown)
            {
                Settings.Default.LastUsedWorkspace = WorkspaceIdentifier.CameraManagement;
            }
        }
    }
}
