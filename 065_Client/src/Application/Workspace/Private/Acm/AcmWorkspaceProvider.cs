/*
 * Builds, once in its constructor, the fixed list of workspaces offered under the AcmOnly
 * registration: camera management, then log, then configuration. The Workspaces property yields
 * them in that order and returns the same list on every read.
 */
using Telvonex.Core;
using Client.Configuration.Workspace;
using Client.Logs.WorkspaceLog;
using Client.Management.WorkspaceCameraManagement;
using CA.Core.FeatureToggling;

using JetBrains.Annotations;

using System;
using System.Collections.Generic;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.Workspace.Private.Acm
{
    using IConfigurationControlViewModel = Client.Configuration.Workspace.IConfigurationControlViewModel;
    [AcmOnly]
    public class AcmWorkspaceProvider : IWorkspaceProvider
    {
        private readonly IEnumerable<IWorkspaceControlViewModel> workspaces;

        public AcmWorkspaceProvider(
            ILogControlViewModel logControlViewModel,
            Func<bool /* isAcm */, ICameraManagementControlViewModel> cameraManagementControlViewModelProvider,
            IConfigurationControlViewModel configurationWorkspace)
        {
            // The camera management view model comes from a factory whose bool argument is marked
            // isAcm. This provider passes true, while the Acs provider passes false.
            var workspaces = new List<IWorkspaceControlViewModel>
            {
                cameraManagementControlViewModelProvider.Invoke(true),
                logControlViewModel,
                configurationWorkspace
            };

            this.workspaces = workspaces;
        }

        [UsedImplicitly]
        public IEnumerable<IWorkspaceControlViewModel> Workspaces => workspaces;
    }
}
