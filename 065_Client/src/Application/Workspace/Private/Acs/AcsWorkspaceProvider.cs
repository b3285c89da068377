/*
 * Builds, once in its constructor, the fixed list of workspaces offered under the AcsOnly
 * registration: live view, recordings, camera management, log and configuration, in that order.
 * The Workspaces property returns that same list on every read.
 */
using Telvonex.Core;
using Client.Configuration.Workspace;
using Client.LiveView.WorkspaceLiveView;
using Client.Logs.WorkspaceLog;
using Client.Management.WorkspaceCameraManagement;
using Client.Recording.WorkspaceRecordings;
using CA.Core.FeatureToggling;

using JetBrains.Annotations;

using System;
using System.Collections.Generic;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.Workspace.Private.Acs
{
    using IConfigurationControlViewModel = Client.Configuration.Workspace.IConfigurationControlViewModel;
    [AcsOnly]
    public class AcsWorkspaceProvider : IWorkspaceProvider
    {
        private readonly IEnumerable<IWorkspaceControlViewModel> workspaces;

        public AcsWorkspaceProvider(
            ILiveViewControlViewModel liveViewControlViewModel,
            IRecordingsControlViewModel recordingsControlViewModel,
            Func<bool /* isAcm */, ICameraManagementControlViewModel> cameraManagementControlViewModelProvider,
            ILogControlViewModel logControlViewModel,
            IConfigurationControlViewModel configurationControlViewModel)
        {
            // Camera management is requested from the factory with isAcm set to false, where the
            // Acm provider passes true. The other four workspaces are injected directly.
            workspaces = new List<IWorkspaceControlViewModel>
            {
                liveViewControlViewModel,
                recordingsControlViewModel,
                cameraManagementControlViewModelProvider.Invoke(false),
                logControlViewModel,
                configurationControlViewModel
            };
        }

        [UsedImplicitly]
        public IEnumerable<IWorkspaceControlViewModel> Workspaces => workspaces;
    }
}
