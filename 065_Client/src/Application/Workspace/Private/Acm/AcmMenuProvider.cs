/*
 * Supplies the menus for the AcmOnly registration: one application menu and a single workspace
 * menu for camera management. Both view models are wrapped in Lazy, so neither is created until
 * its property is first read, and each later read returns that same instance.
 */
using System;
using System.Collections.Generic;

using Client.Application.ApplicationWindow;
using Client.Management.WorkspaceCameraManagement;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acm
{
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmMenuProvider : IMenuProvider
    {
        private readonly Lazy<IAcmApplicationMenuViewModel> applicationMenuViewModel;
        private readonly Lazy<ICameraManagementMenuViewModel> cameraManagementMenuViewModel;

        public AcmMenuProvider(
            Lazy<IAcmApplicationMenuViewModel> applicationMenuViewModel,
            Lazy<ICameraManagementMenuViewModel> cameraManagementMenuViewModel)
        {
            this.applicationMenuViewModel = applicationMenuViewModel;
            this.cameraManagementMenuViewModel = cameraManagementMenuViewModel;
        }

        /// <inheritdoc />
        [UsedImplicitly]
        public IMenuViewModelBase ApplicationMenuViewModel => applicationMenuViewModel.Value;

        /// <inheritdoc />
        [UsedImplicitly]
        public IEnumerable<IMenuViewModelBase> WorkspaceMenuViewModels => new[] { cameraManagementMenuViewModel.Value };
    }
}
