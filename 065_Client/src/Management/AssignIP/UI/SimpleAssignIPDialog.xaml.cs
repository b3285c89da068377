/*
 * Modal window that edits one device's network settings, either DHCP or a static address with
 * subnet mask and optional router, and turns them into a SetIPSettings result. OK starts an async
 * chain that fetches the server's HTTPS settings and may warn. It then validates the bindings and
 * the address, mask and router combination, then checks DHCP discoverability or static address
 * conflicts against the server and a caller-supplied list. Only when every step passes is
 * ResultSettings set and DialogResult made true; Advanced instead closes with false and sets
 * OpenAdvanced. Callers set Device and the optional properties before ShowDialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Net;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Common.UI.UIHelpers;
using Client.Management.AssignIP.Data;
using Client.Management.AssignIP;
using Client.Management.Common.Devices;
using Telvonex.UI.Telemetry;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Client.Management.AssignIP.Private;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.UI;

namespace Client.Management.AssignIP.UI
{
    /// <summary>
    /// Interaction logic for SimpleAssignIPDialog.xaml
    /// </summary>
    public partial class SimpleAssignIPDialog : ChromeWindow
    {
        private static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(DeviceModel), typeof(SimpleAssignIPDialog));

        private readonly ServerId serverId;
        private readonly IIPSettingsService iipSettingsService;
        private readonly IViewService viewService;
        private readonly ICertificateSettingsHelper certificateSettingsHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAssignIPDialog"/> class.
        /// </summary>
        public SimpleAssignIPDialog(ServerId serverId)
        {
            this.serverId = serverId;
            // Services are resolved at construction, so they must be registered before the dialog
            // is created.
            this.iipSettingsService = ServiceLocator.Get<IIPSettingsService>();
            this.viewService = ServiceLocator.Get<IViewService>();
            this.certificateSettingsHelper = ServiceLocator.Get<ICertificateSettingsHelper>();
            InitializeComponent();
        }

        /// <summary>Gets or sets the device.</summary>
        public DeviceModel Device
        {
            get { return (DeviceModel)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        /// <summary>
        /// Defaults to true; AssignIPResultControl turns it off when editing a single row.
        /// </summary>
        private static readonly DependencyProperty ShowAdvancedOptionProperty = DependencyProperty.Register("ShowAdvancedOption", typeof(bool), typeof(SimpleAssignIPDialog), new PropertyMetadata(true));

        public bool ShowAdvancedOption
        {
            get { return (bool)GetValue(ShowAdvancedOptionProperty); }
            set { SetValue(ShowAdvancedOptionProperty, value); }
        }

        public SetIPSettings ResultSettings
        {
            get; private set;
        }

        /// <summary>
        /// Optional; when null the duplicate-address check is skipped, and matching is exact string
        /// equality against the static address.
        /// </summary>
        public IEnumerable<string> NotAllowedIPAddresses { get; set; }
        /// <summary>
        /// When false, choosing DHCP is accepted without the discoverability check.
        /// </summary>
        public bool PerformDhcpWarningCheck { get; set; }

        public bool OpenAdvanced { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }

        private void ExecuteAdvanced(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Advanced clicked");

            this.OpenAdvanced = true;
            // Closing with false plus OpenAdvanced lets the caller tell Advanced apart from a
            // plain cancel.
            DialogResult = false;
        }

        private void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK clicked");
            // The command handler is synchronous, so the async work is started here without
            // awaiting it, and CrashOnFaulted is attached to the returned task.
            ExecuteOKAsync().CrashOnFaulted();
        }

        private async Task ExecuteOKAsync()
        {
            // The device must be unbound or belong to the server this dialog was created for.
            Asserter.Requires(this.Device.ServerId == ServerId.Empty || this.Device.ServerId == serverId);

            var settings = await certificateSettingsHelper.GetHttpsSettingsAsync(serverId);
            // The HTTPS settings are fetched on every OK; the warning applies only to HTTPS
            // devices when both certificate and address validation are enabled, and the method
            // returns when the warning's result is Cancel.
            if (this.Device.DeviceConnection.Protocol == DeviceProtocol.Https && settings.IsValidatingCertificate && settings.IsValidatingCertificateAddress && certificateSettingsHelper.ShowAddressValidationWarningDialog(this, this.Title) == MessageBoxResult.Cancel)
            {
                return;
            }
            
            // Binding validation runs first, and the subnet checks, which show their own messages,
            // run only when it passes.
            if (DataBindingHelper.ValidateAndUpdate(this) && ValidIPAndSubnetCombination())
            {
                var ip = this.Device.NetworkSettings;
                if (ip.UseDhcp)
                {
                    // Returning here leaves the dialog open so the user can change the choice.
                    if (PerformDhcpWarningCheck && !await iipSettingsService.FindDiscoverableDeviceAsync(this, this.serverId, Device))
                        return;
                }
                else
                {
                    // Availability is queried only when the static address differs from the
                    // current Ethernet address, so keeping the device's own address is not
                    // reported as in use.
                    if (ip.EthernetIPSettings.IPAddress != ip.StaticIPSettings.IPAddress && !await iipSettingsService.IsAddressAvailableAsync(this, this.serverId, ip.StaticIPSettings.IPAddress))
                    {
                        viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.CameraManagement_IPAddressAlreadyInUse, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.IpAddressAlreadyInUse);
                        return;
                    }

                    if (NotAllowedIPAddresses != null && NotAllowedIPAddresses.Any(address => address == ip.StaticIPSettings.IPAddress))
                    {
                        if (viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.CameraManagement_AssignIP_AddressAlreadyInList, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.IpAddressUsedByOtherDevice) == MessageBoxResult.No)
                            return;
                    }
                }

                // Static address, mask and router are passed even in DHCP mode, with UseDhcp
                // telling the receiver which to apply.
                this.ResultSettings = new SetIPSettings(
                    this.Device.Id.Value,
                    this.Device.NetworkSettings.UseDhcp,
                    this.Device.NetworkSettings.StaticIPSettings.IPAddress,
                    this.Device.NetworkSettings.StaticIPSettings.SubnetMask,
                    this.Device.NetworkSettings.StaticIPSettings.DefaultRouter);

                // Setting DialogResult closes the window and makes ShowDialog return true.
                this.DialogResult = true;
            }
        }

        private bool ValidIPAndSubnetCombination()
        {
            if (Device.NetworkSettings.UseDhcp)
            {
                // With DHCP there are no static values to check.
                return true;
            }

            IPProperties staticIPSettings = this.Device.NetworkSettings.StaticIPSettings;
            // The static address must be valid for the given mask; failure shows a warning and
            // blocks OK.
            if (!IPAddressValidator.IsValidIPAddress(staticIPSettings.IPAddress, staticIPSettings.SubnetMask))
            {
                viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.EnterValidIPAndSubnet, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterValidIpAndSubnet);
                return false;
            }

            // The router is optional; an empty one skips both router checks.
            if (!string.IsNullOrEmpty(staticIPSettings.DefaultRouter))
            {
                if (!IPAddressValidator.IsValidIPAddress(staticIPSettings.DefaultRouter, staticIPSettings.SubnetMask))
                {
                    viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.EnterValidRouterAndSubnet, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterValidRouterAndSubnet);
                    return false;
                }

                // A router that is valid on its own must still share the address's subnet under
                // the same mask.
                if (!IPAddressValidator.IsInSameSubnet(staticIPSettings.IPAddress, staticIPSettings.DefaultRouter, staticIPSettings.SubnetMask))
                {
                    viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.EnterAddressesInSameSubnet, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterIpAndRouterInSameSubnet);
                    return false;
                }
            }

            return true;
        }
    }
}
