/*
 * Keeps the last used workspace in the application's default settings. Reports that no custom
 * startup workspace is in use. Because IsUsingCustomStartupWorkspace is always false here, callers
 * that check it first never reach the CustomStartupWorkspace getter, which throws.
 */
namespace Client.Application.Workspace.Private.Acm
{
    using Client.Properties;

    public class AcmWorkspaceSettingsService : IWorkspaceSettingsService
    {
        public WorkspaceIdentifier LastUsedWorkspace
        {
            get
            {
                return Settings.Default.LastUsedWorkspace;
            }

            set
            {
                Settings.Default.LastUsedWorkspace = value;
            }
        }

        public string CustomStartupWorkspace
        {
            get
            {
                // Any read throws NotSupportedException, so the value must not be read without
                // first checking IsUsingCustomStartupWorkspace.
                throw new System.NotSupportedException("Custom startup workspace is not supported in ACM.");
            }
        }

        public bool IsUsingCustomStartupWorkspace
        {
            get
            {
                return false;
            }
        }
    }
}
