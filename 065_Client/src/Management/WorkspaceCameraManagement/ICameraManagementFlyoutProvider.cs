namespace Client.Management.WorkspaceCameraManagement
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Workspace;
    using Client.Common.Flyout;
    using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="CameraManagementFlyoutProvider"/>.
    /// </summary>
    public interface ICameraManagementFlyoutProvider
    {
        IEnumerable<IFlyoutItemViewModel> Provide(IWorkspaceControlViewModel workspace);
    }
}
