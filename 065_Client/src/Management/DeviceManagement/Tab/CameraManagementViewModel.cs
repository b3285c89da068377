/*
 * Tab view model for camera management that wraps a ManagementViewModel from the injected factory
 * and gives the tab its name, icon, identifier, telemetry name and automation id. It starts the
 * wrapped model's subscriptions when the tab loads and ends them when it unloads.
 */
using System;

using Client.Common.Telemetering;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
namespace Client.Management.DeviceManagement.Tab {
    public class CameraManagementViewModel : TabViewModelBase {
        public CameraManagementViewModel(Func<bool, ManagementViewModel> provider) {
            // The factory is called once with true, and the result is kept for the life of the
            // tab.
            this.ManagementViewModel = provider.Invoke(true);
            this.Name = Properties.Resources.Workspace_CameraManagement;
            this.IconTemplateKey = IconKeys.CameraManagementIconTemplate;
        }
        public ManagementViewModel ManagementViewModel { get; }

        public override TabIdentifier Identifier => TabIdentifier.Management;

        public override string TelemetryName => UserInteractionTelemetryResources.Management;

        public override string AutomationId => "device_management";

        public override string HelpTopic => string.Empty;

        /// <inheritdoc/>
        public override void OnLoaded() {
            base.OnLoaded();
            // Paired with Unsubscribe in OnUnloaded.
            this.ManagementViewModel.Subscribe();
        }

        /// <inheritdoc/>
        public override void OnUnloaded() {
            base.OnUnloaded();
            this.ManagementViewModel.Unsubscribe();
        }
    }
}
