/*
 * Provides the device management entry in the configuration area, with its title, tooltip, help
 * page and sort position. The constructor gets a camera management control view model from the
 * provider and copies that control's flyouts into the shared flyout bar. It then marks every
 * flyout in the bar to resize toward the left.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Client.Configuration.Tab;
using Client.Configuration.Workspace;
using Client.Management.CameraManagementTab.Flyout;
using Client.Management.WorkspaceCameraManagement;
using CA.Core.FeatureToggling;

namespace Client.Management.CameraManagementTab.Configuration
{
    [AcsOnly]
    public class DeviceManagementViewModel : DeviceConfigurationItemBase
    {
        public DeviceManagementViewModel(Func<bool /* isAcm */, ICameraManagementControlViewModel> cameraManagementControlViewModelProvider, IFlyoutBarViewModel flyoutBarViewModel)
        {
            // The provider is called with false for the argument that is annotated isAcm.
            this.CameraManagementControlViewModel = cameraManagementControlViewModelProvider(false);
            this.FlyoutBarViewModel = flyoutBarViewModel;

            // The flyouts have to be added before the loop runs, so the loop also reaches them. It
            // sets IsResizingToLeft on every flyout in the bar, including any that were already
            // there.
            this.FlyoutBarViewModel.WorkspaceFlyouts.AddRange(CameraManagementControlViewModel.Flyouts);
            foreach (var flyout in this.FlyoutBarViewModel.WorkspaceFlyouts)
                flyout.IsResizingToLeft = true;
        }

        public override string HelpIdentifier
        {
            get { return "device_management.html"; }
        }

        public ICameraManagementControlViewModel CameraManagementControlViewModel { get; }

        public IFlyoutBarViewModel FlyoutBarViewModel { get; }

        public override string Title
        {
            get { return Client.Properties.Resources.Management; }
        }

        public override string ToolTip
        {
            get { return Client.Properties.Resources.Configuration_DeviceManagament_ToolTip; }
        }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.DeviceManagement; }
        }
    }
}
