/*
 * Tab view model for the camera management workspace. It holds the camera management control view
 * model and the flyout bar, and at construction copies the control's flyouts into the bar so they
 * show there. The remaining members are fixed values that identify the tab, its telemetry and
 * automation names, and its help page.
 */
using System.Collections.Generic;
using Client.Application.Workspace;
using Client.Management.CameraManagementTab.Flyout;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;

namespace Client.Management.CameraManagementTab
{
    public class CameraManagementViewModel : TabViewModelBase
    {
        public CameraManagementViewModel(
            WorkspaceCameraManagement.ICameraManagementControlViewModel cameraManagementControlViewModel,
            IFlyoutBarViewModel flyoutBarViewModel)
        {
            CameraManagementControlViewModel = cameraManagementControlViewModel;
            FlyoutBarViewModel = flyoutBarViewModel;

            Name = Resources.Workspace_CameraManagement;
            // This runs after both properties are assigned because it reads them. Every flyout the
            // control exposes at this moment is appended to the bar's workspace list.
            FlyoutBarViewModel.WorkspaceFlyouts.AddRange(CameraManagementControlViewModel.Flyouts);
            IconTemplateKey = Themes.Svg.IconKeys.CameraManagementIconTemplate;
        }

        public WorkspaceCameraManagement.ICameraManagementControlViewModel CameraManagementControlViewModel { get; }
        public IFlyoutBarViewModel FlyoutBarViewModel { get; }

        public override TabIdentifier Identifier
        {
            get { return TabIdentifier.Management; }
        }

        public override string TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.Management;

        public override string AutomationId => "device_management";

        public override string HelpTopic
        {
            get
            {
                return "device_management.html";
            }
        }
    }
}
