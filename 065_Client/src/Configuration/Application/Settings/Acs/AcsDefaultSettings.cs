/*
 * Fills in defaults for user settings that are still empty or unset, leaving every value that
 * already has content untouched. Export and map folders fall back to the user's Pictures or
 * Documents folder, the hotkeys window gets a fixed starting position and size, the current
 * workspace and custom startup workspace fall back to live view, and the disk buffer gets its
 * default base directory. Values change only in memory; this method does not save the settings.
 */
using CA.Core.IO;
using Client.Application.Workspace;
using Client.LiveView.WorkspaceLiveView;
using Client.Recording.StreamBuffer;
using Client.Properties;

namespace Client.Configuration.Application.Settings.Acs
{
    using Settings = Client.Properties.Settings;

    /// <summary>
    /// Class with static methods for loading default values for the ACS settings members.
    /// </summary>
    public static class AcsDefaultSettings
    {
        public static void LoadDefaultSettings()
        {
            // Exported images and maps default to the Pictures folder, exported video to
            // Documents.
            if (string.IsNullOrEmpty(Settings.Default.ExportImagePath))
            {
                Settings.Default.ExportImagePath = PathUtilities.GetMyPicturesPath();
            }

            if (string.IsNullOrEmpty(Settings.Default.ExportVideoPath))
            {
                Settings.Default.ExportVideoPath = PathUtilities.GetMyDocumentsPath();
            }

            //Map
            if (string.IsNullOrEmpty(Settings.Default.MapPath))
            {
                Settings.Default.MapPath = PathUtilities.GetMyPicturesPath();
            }

            if (Settings.Default.HotkeysWindowConfiguration == null)
            {
                // A normal-state window at screen point 100,100, sized 400 by 350.
                Settings.Default.HotkeysWindowConfiguration = new WindowConfiguration
                {
                    Location = new System.Windows.Point(100, 100),
                    Size = new System.Windows.Size(400, 350),
                    State = System.Windows.WindowState.Normal
                };
            }

            // Workspace
            if (Settings.Default.CurrentWorkspace == WorkspaceIdentifier.Unknown)
            {
                // Unknown means no workspace was stored, so live view is used.
                Settings.Default.CurrentWorkspace = WorkspaceIdentifier.LiveView;
            }

            if (string.IsNullOrEmpty(Settings.Default.CustomStartupWorkspace))
            {
                Settings.Default.CustomStartupWorkspace = LiveViewWorkspace.Name;
            }

            if (Settings.Default.LastUsedWorkspace == WorkspaceIdentifier.Unknown)
            {
                Settings.Default.LastUsedWorkspace = WorkspaceIdentifier.Unknown;
            }

            // Timeline
            if (string.IsNullOrEmpty(Settings.Default.DiskSpaceBufferLocation))
            {
                Settings.Default.DiskSpaceBufferLocation = DiskBufferLocation.DefaultBaseDirectoryPath;
            }
        }
    }
}
