/*
 * Hosts the device management screen inside the configuration area. The user control only loads
 * its XAML. The view model wraps a ManagementViewModel taken from a factory and supplies the fixed
 * help, automation, telemetry, title, tooltip and navigation values that the configuration item
 * base expects. Loading subscribes the wrapped model and unloading unsubscribes it, so each load
 * is paired with a matching release.
 */
using System;
using System.Windows.Controls;

using Telvonex.UI.Mvvm;

using Client.Common.Flyout;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Client.Common.Telemetering;
using Client.Management.DeviceManagement.Configuration;

namespace Client.Management.DeviceManagement.Configuration
{
    /// <summary>
    /// Interaction logic for DeviceManagementView.xaml
    /// </summary>
    public partial class DeviceManagementView : UserControl
    {
        public DeviceManagementView()
        {
            InitializeComponent();
        }
    }

    public class DeviceManagementViewModel : DeviceConfigurationItemBase
    {
        public DeviceManagementViewModel(Func<bool, ManagementViewModel> provider, IViewService viewService) : base(viewService)
        {
            // The factory is called once, with false, and the resulting model is kept for the
            // whole lifetime of this configuration item.
            ManagementViewModel = provider.Invoke(false);

            // On client setting screen we need the flyoutbars to be resizeable from the right
            foreach (var flyout in ManagementViewModel.FlyoutBarViewModel.WorkspaceFlyouts)
            {
                flyout.IsResizingToLeft = true;
            }
        }

        public ManagementViewModel ManagementViewModel { get; }

        public override string HelpTopic => "device-management";

        public override string AutomationId => "device_management_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.DeviceManagement;
        
        public override string Title => Resources.Management;

        public override string ToolTip => Resources.Configuration_DeviceManagament_ToolTip;

        public override ConfigureItemId NavigationId => ConfigureItemId.DeviceManagement;

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscription runs after the base load logic, and OnUnloaded mirrors it, so each
            // Subscribe on load is matched by an Unsubscribe on unload.
            ManagementViewModel.Subscribe();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ManagementViewModel.Unsubscribe();
        }
    }
}
