/*
 * Registers the workspace controls available under the AcmOnly registration with the base
 * WorkspaceControlProvider. Each of the log, camera management and configuration controls is keyed
 * by its view model type through AddControl.
 */
using Client.Management.WorkspaceCameraManagement;
using Client.Logs.WorkspaceLog;
using Client.Configuration.Workspace;

using JetBrains.Annotations;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure;

namespace Client.Application.Workspace.Private.Acm
{
    using ConfigurationControlViewModel = Client.Configuration.Workspace.ConfigurationControlViewModel;
    using IConfigurationControl = Client.Configuration.Workspace.IConfigurationControl;
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmWorkspaceControlProvider : WorkspaceControlProvider
    {
        public AcmWorkspaceControlProvider(
            ILogControl logControl,
            ICameraManagementControl cameraManagementControl,
            IConfigurationControl configurationControl)
        {
            AddControl(typeof(LogControlViewModel), logControl);
            AddControl(typeof(CameraManagementControlViewModel), cameraManagementControl);
            // ConfigurationControlViewModel and IConfigurationControl resolve through the aliases
            // above to Client.Configuration.Workspace, which fixes their namespace despite the
            // imported ConfigurationWizard.Configure namespace.
            AddControl(typeof(ConfigurationControlViewModel), configurationControl);
        }
    }
}
