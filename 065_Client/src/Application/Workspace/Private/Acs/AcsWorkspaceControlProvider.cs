/*
 * Registers the workspace controls available under the AcsOnly registration with the base
 * WorkspaceControlProvider. The live view, recordings, camera management, log and configuration
 * controls are each keyed by their view model type through AddControl. This covers two more
 * workspaces than the Acm provider does: live view and recordings.
 */
using Client.Configuration.Workspace;
using Client.LiveView.WorkspaceLiveView;
using Client.Logs.WorkspaceLog;
using Client.Management.WorkspaceCameraManagement;
using Client.Recording.WorkspaceRecordings;

using JetBrains.Annotations;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure;

namespace Client.Application.Workspace.Private.Acs
{
    using ConfigurationControlViewModel = Client.Configuration.Workspace.ConfigurationControlViewModel;
    using IConfigurationControl = Client.Configuration.Workspace.IConfigurationControl;
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsWorkspaceControlProvider : WorkspaceControlProvider
    {
        public AcsWorkspaceControlProvider(
            ILiveViewControl liveViewControl,
            IRecordingsControl recordingsControl,
            ICameraManagementControl cameraManagementControl,
            ILogControl logControl,
            IConfigurationControl configurationControl)
        {
            AddControl(typeof(LiveViewControlViewModel), liveViewControl);
            AddControl(typeof(RecordingsControlViewModel), recordingsControl);
            AddControl(typeof(CameraManagementControlViewModel), cameraManagementControl);
            AddControl(typeof(LogControlViewModel), logControl);
            // ConfigurationControlViewModel and IConfigurationControl resolve through the aliases
            // above to Client.Configuration.Workspace, not to the imported
            // ConfigurationWizard.Configure namespace.
            AddControl(typeof(ConfigurationControlViewModel), configurationControl);
        }
    }
}
