/*
 * Runs a two-page wizard that collects new network settings for devices on one server and turns
 * them into one SetIPSettings per device. Setting Devices forwards the collection to the range
 * page, and on load that page's static fields are seeded from the first device. Next validates the
 * input, then either checks that the devices can be discovered (DHCP) or asks the service for
 * enough free addresses (static). It then moves to a result page holding cloned devices paired
 * with their new settings. Finish reads those pairs back into ResultSettings and closes with
 * DialogResult true, while isPerformingServerTask keeps Next disabled during the server calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Net;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Common.Network;
using Client.Common.Telemetering;
using Client.Common.RenderWindow;
using Client.Common.UI.UIHelpers;
using Client.Management.AssignIP;
using Client.Management.AssignIP.Data;
using Client.Management.Common.Devices;

using Res = Client.Properties.Resources;

namespace Client.Management.AssignIP.UI
{
    /// <summary>
    /// Interaction logic for AssignIPDialog.xaml
    /// </summary>
    public partial class AssignIPDialog
    {
        /// <summary>
        /// Registered with DevicesChanged so that each new collection assigned here is passed on to
        /// the embedded range page.
        /// </summary>
        private static readonly DependencyProperty DevicesProperty = DependencyProperty.Register(
                "Devices",
                typeof(ObservableCollection<DeviceModel>),
                typeof(AssignIPDialog),
                new PropertyMetadata(DevicesChanged));

        private readonly ServerId serverId;
        private readonly IIPSettingsService iipSettingsService;
        private readonly IViewService viewService;
        private readonly ICertificateSettingsHelper certificateSettingsHelper;

        /// <summary>
        /// Set in PrepareFinishPageAsync before its first await and cleared at the end of
        /// NextAsync; CanExecuteNext reads it so a second Next cannot start while server calls are
        /// pending.
        /// </summary>
        private bool isPerformingServerTask;

        /// <summary>
        /// The services are resolved through ServiceLocator before InitializeComponent builds the
        /// XAML content.
        /// </summary>
        public AssignIPDialog(ServerId serverId)
        {
            this.serverId = serverId;
            this.iipSettingsService = ServiceLocator.Get<IIPSettingsService>();
            this.viewService = ServiceLocator.Get<IViewService>();
            this.certificateSettingsHelper = ServiceLocator.Get<ICertificateSettingsHelper>();

            InitializeComponent();
        }

        public ObservableCollection<DeviceModel> Devices
        {
            get { return (ObservableCollection<DeviceModel>)GetValue(DevicesProperty); }
            set { SetValue(DevicesProperty, value); }
        }

        /// <summary>
        /// Null until FinishAsync completes; then holds one entry per device on the result page for
        /// the caller to read after the dialog returns true.
        /// </summary>
        public IList<SetIPSettings> ResultSettings { get; private set; }

        private static void DevicesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = sender as AssignIPDialog;
            var newDevices = (ObservableCollection<DeviceModel>)e.NewValue;

            // The null check covers a change raised before InitializeComponent has created the
            // named range control.
            if (dialog.AssignIPRangeControl != null)
            {
                dialog.AssignIPRangeControl.Devices = newDevices;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            // Each device must either have no server yet (ServerId.Empty) or belong to the server
            // this dialog was opened for.
            Asserter.Requires(Devices.All(device => device.ServerId == ServerId.Empty || device.ServerId == serverId));

            // Devices must be non-empty here, because First throws on an empty collection.
            var device = Devices.First();

            // Only the first device supplies the starting static address, mask and router; with
            // several devices the user spreads them over the range instead.
            AssignIPRangeControl.NetworkSettings.StaticIPSettings.IPAddress = device.NetworkSettings.EthernetIPSettings.IPAddress;
            AssignIPRangeControl.NetworkSettings.StaticIPSettings.SubnetMask = device.NetworkSettings.EthernetIPSettings.SubnetMask;
            AssignIPRangeControl.NetworkSettings.StaticIPSettings.DefaultRouter = device.NetworkSettings.EthernetIPSettings.DefaultRouter;
        }

        private void ExecuteBack(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Back clicked");

            this.FrameWizard.GoBack();
        }

        private void ExecuteNext(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Next clicked");

            // The task is not awaited, so the handler returns while NextAsync carries on.
            this.NextAsync().CrashOnFaulted();
        }

        private async Task NextAsync()
        {
            var currentPage = this.FrameWizard.Content as AssignIPRangeControl;

            // The bound values are validated and written back before the router/subnet check; if
            // either fails, nothing is sent to the server and the busy flag is left untouched.
            if (DataBindingHelper.ValidateAndUpdate(false, currentPage) && this.ValidIPAndSubnetCombination())
            {
                var settings = await this.PrepareFinishPageAsync();
                // Null means a service call failed or too few addresses were free, so the wizard
                // stays on the range page.
                if (settings != null)
                {
                    var page = new AssignIPResultControl(this.serverId)
                    {
                        Owner = this.Owner,
                        Settings = new ObservableCollection<ChangeNetworkSettings>(settings)
                    };
                    
                    this.FrameWizard.Navigate(page);
                }

                // Cleared whether or not navigation happened, which re-enables Next.
                this.isPerformingServerTask = false;
            }
        }

        private void ExecuteFinish(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Finish clicked");

            this.FinishAsync().CrashOnFaulted();
        }

        private async Task FinishAsync()
        {
            // The HTTPS settings are fetched on every Finish, even when no device uses HTTPS.
            var httpsSettings = await this.certificateSettingsHelper.GetHttpsSettingsAsync(this.serverId);

            // This popup will only be shown in very specific circumstances. See documentation for method that does this checking for more information.
            if (this.AssignIPRangeControl.Devices.Any(d => d.DeviceConnection.Protocol == WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Https)
            && httpsSettings.IsValidatingCertificate && httpsSettings.IsValidatingCertificateAddress
            && this.certificateSettingsHelper.ShowAddressValidationWarningDialog(this, this.Title) == MessageBoxResult.No)
            {
                // The user declined the address-validation warning, so the dialog stays open and
                // ResultSettings is not rebuilt.
                return;
            }

            // CanExecuteFinish only allows Finish while the result page is shown, so this cast
            // yields that page.
            var page = this.FrameWizard.Content as AssignIPResultControl;
            this.ResultSettings = new List<SetIPSettings>();
            foreach (var setting in page.Settings)
            {
                // Device ids come from the clones made in PrepareFinishPageAsync, and the three
                // static values are copied even when UseDhcp is true.
                this.ResultSettings.Add(
                        new SetIPSettings(
                        setting.Device.Id.Value,
                        setting.NewNetworkSettings.UseDhcp,
                        setting.NewNetworkSettings.StaticIPSettings.IPAddress,
                        setting.NewNetworkSettings.StaticIPSettings.SubnetMask,
                        setting.NewNetworkSettings.StaticIPSettings.DefaultRouter));
            }

            // Setting DialogResult closes the modal window and reports success to the caller.
            this.DialogResult = true;
        }

        private async Task<IList<ChangeNetworkSettings>> PrepareFinishPageAsync()
        {
            // Each device is cloned so new settings can be attached without altering the models
            // shown on the range page.
            IList<ChangeNetworkSettings> settings = new List<ChangeNetworkSettings>();
            foreach (var device in this.AssignIPRangeControl.Devices)
            {
                var deviceSetting = new ChangeNetworkSettings();
                deviceSetting.Device = (DeviceModel)device.Clone();
                settings.Add(deviceSetting);
            }

            this.isPerformingServerTask = true;

            if (this.AssignIPRangeControl.NetworkSettings.UseDhcp)
            {
                if (!await this.PrepareDhcpAsync(settings))
                {
                    return null;
                }
            }
            else
            {
                if (!await this.PrepareStaticAsync(settings))
                {
                    return null;
                }
            }

            return settings;
        }

        private async Task<bool> PrepareStaticAsync(IList<ChangeNetworkSettings> settings)
        {
            // Asks for as many addresses as there are devices, limited to the typed range and
            // subnet mask; a null result ends this step with false.
            var freeAddresses = await this.iipSettingsService.FindFreeAddressesAsync(
                this,
                this.serverId,
                this.AssignIPRangeControl.IPRange,
                this.AssignIPRangeControl.Devices.Count,
                this.AssignIPRangeControl.NetworkSettings.StaticIPSettings.SubnetMask);

            if (freeAddresses == null)
            {
                return false;
            }

            // For example, three devices and only two free addresses show the not-enough-addresses
            // message and return false.
            if (freeAddresses.Count < settings.Count)
            {
                this.viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Res.CameraManagement_NotEnoughFreeAddressesInRange,
                        this.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information,
                        UserInteractionTelemetryResources.NotEnoughAddressesInRange);

                return false;
            }

            // Get sorted IP-addresses.
            var addresses = freeAddresses.
                OrderBy(address => address, new IPAddressComparer()).ToList();

            // Get sorted devices.
            var targets = settings.
                OrderBy(setting => setting.Device.MacAddress).ToList();

            for (var i = 0; i < this.AssignIPRangeControl.Devices.Count; ++i)
            {
                // Each device gets its own clone of the entered settings, so the devices differ
                // only in IP address.
                targets[i].NewNetworkSettings = (NetworkSettings)this.AssignIPRangeControl.NetworkSettings.Clone();
                targets[i].NewNetworkSettings.StaticIPSettings.IPAddress = addresses[i];
            }

            return true;
        }

        private async Task<bool> PrepareDhcpAsync(IList<ChangeNetworkSettings> settings)
        {
            // Checks that the server can reach the cloned devices; false aborts the step before
            // any new settings are built.
            var success = await this.iipSettingsService.FindDiscoverableDevicesAsync(this, this.serverId, settings.Select(networkSettings => networkSettings.Device).ToList());

            if (!success)
            {
                return false;
            }

            foreach (var setting in settings)
            {
                // Each device keeps its current settings with only UseDhcp switched on, so its old
                // static values are carried along.
                setting.NewNetworkSettings = (NetworkSettings)setting.Device.NetworkSettings.Clone();
                setting.NewNetworkSettings.UseDhcp = true;
            }

            return true;
        }

        private void CanExecuteBack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.FrameWizard.CanGoBack;
        }

        private void CanExecuteNext(object sender, CanExecuteRoutedEventArgs e)
        {
            var currentPage = this.FrameWizard.Content as AssignIPRangeControl;
            // Next is enabled only on the range page while no server task is running.
            e.CanExecute = currentPage != null && !this.isPerformingServerTask;
        }

        private void CanExecuteFinish(object sender, CanExecuteRoutedEventArgs e)
        {
            // Finish is enabled only once the result page is shown.
            e.CanExecute = this.FrameWizard.Content as AssignIPResultControl != null;
        }

        private bool ValidIPAndSubnetCombination()
        {
            // With DHCP there are no static values to check.
            if (this.AssignIPRangeControl.NetworkSettings.UseDhcp)
                return true;
            var properties = this.AssignIPRangeControl.NetworkSettings.StaticIPSettings;
            // An empty router skips both checks, so only a filled-in router is tested against the
            // mask and range.
            if (!string.IsNullOrEmpty(properties.DefaultRouter))
            {
                // The following two conditions should ideally be checked in PreValidateAndUpdate() of IPRangeControl.
                // However, there is currently no support for restricting the validation to specific textboxes.

                if (!IPAddressValidator.IsValidIPAddress(properties.DefaultRouter, properties.SubnetMask))
                {
                    this.viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Res.EnterValidRouterAndSubnet,
                        this.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.EnterValidRouterAndSubnet);
                    return false;
                }

                // The whole typed range must lie in the router's subnet under the given mask.
                if (!IPAddressValidator.IsIPRangesInSameSubnet(this.AssignIPRangeControl.IPRange, properties.DefaultRouter, properties.SubnetMask))
                {
                    this.viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Res.EnterIPRangeInSameSubnet,
                        this.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.AddressesInRangeMustBeSameSubnet);
                    return false;
                }
            }

            return true;
        }
    }
}
