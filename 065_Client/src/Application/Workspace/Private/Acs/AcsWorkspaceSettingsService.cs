/*
 * Reads and writes the last used workspace through the application's default settings. The custom
 * startup workspace and whether it is in use are read from the same store. Only LastUsedWorkspace
 * can be changed here; the other two values are read-only.
 */
namespace Client.Application.Workspace.Private.Acs
{
    using Client.Properties;

    public class AcsWorkspaceSettingsService : IWorkspaceSettingsService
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
                // Unlike the ACM variant, this returns the stored value and does not throw, even
                // when IsUsingCustomStartupWorkspace is false.
                return Settings.Default.CustomStartupWorkspace;
            }
        }

        public bool IsUsingCustomStartupWorkspace
        {
            get
            {
                return Settings.Default.IsUsingCustomStartupWorkspace;
            }
        }
    }
}
