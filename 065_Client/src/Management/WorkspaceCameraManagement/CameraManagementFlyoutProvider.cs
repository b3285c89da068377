/*
 * Supplies the device tags flyout for a workspace. The first call builds one flyout item from the
 * tags view model through the injected factory and caches it in an array. Later calls return that
 * same array, whatever workspace they pass.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Client.Application.Workspace;
using Client.Common.Flyout;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement
{
    public class CameraManagementFlyoutProvider : ICameraManagementFlyoutProvider
    {
        private readonly ITagsControlViewModel tagsControlViewModel;
        private readonly Func<FlyoutItemViewModelParameters, IFlyoutItemViewModel> flyoutProvider;
        /// <summary>
        /// Null until the first Provide call, then a one-element array that is reused.
        /// </summary>
        private IEnumerable<IFlyoutItemViewModel> flyouts;

        public CameraManagementFlyoutProvider(ITagsControlViewModel tagsControlViewModel, Func<FlyoutItemViewModelParameters, IFlyoutItemViewModel> flyoutProvider)
        {
            this.tagsControlViewModel = tagsControlViewModel;
            this.flyoutProvider = flyoutProvider;
        }

        private static string Tooltip => Resources.CameraManagementFlyoutProvider_Tooltip_Tag_tooltip;

        public IEnumerable<IFlyoutItemViewModel> Provide(IWorkspaceControlViewModel workspace)
        {
            // The workspace from the first call is built into the parameters, and workspaces
            // passed in later calls are ignored.
            if (this.flyouts == null)
            {
                var parameters = new FlyoutItemViewModelParameters(
                    FlyoutId.DeviceTags,
                    Resources.DeviceTagsFlyout_Title,
                    Tooltip,
                    workspace,
                    this.tagsControlViewModel,
                    false,
                    false,
                    false);

                this.flyouts = new IFlyoutItemViewModel[] { this.flyoutProvider(parameters) };
            }

            return this.flyouts;
        }
    }
}
