/*
 * Shows a dialog listing devices whose NetworkStatus is ApiModeInvalid, and answers which
 * operations a device supports based on its ApiMode, product type and connection. Parallel
 * overloads accept device-list view models and camera-management view models. Each overload maps
 * devices into InvalidDeviceViewModel rows and funnels into one core overload, which shows
 * InvalidDevicesDialog through the view service. The returned boolean tells the caller whether to
 * go on.
 */
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Devices;
using CameraManagementDevice = Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel;

namespace Client.Management.Common.InvalidDevices
{
    public class InvalidDeviceService : IInvalidDeviceService
    {
        private readonly IViewService viewService;

        public InvalidDeviceService(IViewService viewService)
            => this.viewService = viewService;

        public bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<DeviceViewModel> invalidDevices, bool isCancelable)
        {
            // The Select is lazy. It is enumerated by the Any check in the core overload and again
            // when the dialog view model copies the rows.
            var deviceList = invalidDevices.Select(invalidDevice => new InvalidDeviceViewModel(invalidDevice.DisplayAddress, invalidDevice.MacAddress, GetStatus(invalidDevice)));
            return ShowInvalidDevices(owner, deviceList, isCancelable);
        }

        public bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<InvalidDeviceViewModel> invalidDevices, bool isCancelable)
        {
            // An empty list returns true without showing a dialog.
            if (!invalidDevices.Any())
            {
                return true;
            }

            var model = new InvalidDevicesDialogViewModel(invalidDevices, isCancelable);

            // Returns true only when the dialog result is true and the dialog was cancelable. A
            // null result counts as false, so a non-cancelable dialog always yields false, even
            // after confirmation.
            if ((viewService.ShowDialog<InvalidDevicesDialog>(owner, model) ?? false) && isCancelable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null or empty selection returns false. A selection without ApiModeInvalid devices
        /// returns true with no dialog. Otherwise the result of a cancelable dialog is returned.
        /// </summary>
        public bool ShowInvalidDevicesIfAny(IViewModelBase owner, IEnumerable<DeviceViewModel> selectedDevices)
        {
            if (selectedDevices is null || !selectedDevices.Any())
            {
                return false;
            }

            var invalidDevices = selectedDevices.Where(device => device.NetworkStatus == NetworkStatus.ApiModeInvalid).ToList();

            if (invalidDevices.Any())
            {
                return ShowInvalidDevices(owner, invalidDevices, true);
            }
            return true;
        }

        /// <summary>
        /// True only for BASIC_VAPIX mode, and never for network switches.
        /// </summary>
        public bool IsFullySupportedVapixDevice(DeviceViewModel device) => device.ApiMode == ApiModeDto.BASIC_VAPIX && device.ProductType != ProductType.NetworkSwitch;

        public bool IsFullySupportedVapixOrOnvifDevice(DeviceViewModel device) => IsFullySupportedVapixDevice(device) || device.ApiMode == ApiModeDto.BASIC_ONVIF;

        /// <summary>
        /// Excludes network switches and devices in ONLY_ONVIF mode; every other mode passes.
        /// </summary>
        public bool SupportsUserManagement(DeviceViewModel device) => device.ProductType != ProductType.NetworkSwitch && device.ApiMode != ApiModeDto.ONLY_ONVIF;

        /// <summary>
        /// Only BASIC_VAPIX and EXTENDED_ONVIF allow firmware upgrade.
        /// </summary>
        public bool SupportsFirmwareUpgrade(DeviceViewModel device) => device.ApiMode == ApiModeDto.BASIC_VAPIX || device.ApiMode == ApiModeDto.EXTENDED_ONVIF;

        /// <summary>
        /// False for O3c connections. Device and its DeviceConnection must be non-null.
        /// </summary>
        public bool SupportsFactoryReset(DeviceViewModel device) => !device.Device.DeviceConnection.IsO3c();

        /// <summary>
        /// Devices that are not fully supported show the unsupported-operation text instead of
        /// their own status.
        /// </summary>
        public string GetStatus(DeviceViewModel model) => IsFullySupportedVapixOrOnvifDevice(model) ? model.Status : Properties.Resources.CameraManagement_UnsupportedOperation;

        public bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<CameraManagementDevice> invalidDevices, bool isCancelable)
        {
            // Mirrors GetStatus, but uses IsFullySupported, which accepts only BASIC_VAPIX. ONVIF
            // devices therefore show the unsupported text here.
            var deviceList = invalidDevices.Select(invalidDevice => new InvalidDeviceViewModel(invalidDevice.Address, invalidDevice.MacAddress, IsFullySupported(invalidDevice) ? invalidDevice.Status : Properties.Resources.CameraManagement_UnsupportedOperation));
            return ShowInvalidDevices(owner, deviceList, isCancelable);
        }

        public bool ShowInvalidDevicesIfAny(IViewModelBase owner, IEnumerable<CameraManagementDevice> selectedDevices)
        {
            if (selectedDevices is null || !selectedDevices.Any())
            {
                return false;
            }

            var invalidDevices = selectedDevices.Where(device => device.NetworkStatus == NetworkStatus.ApiModeInvalid).ToList();

            if (invalidDevices.Any())
            {
                return ShowInvalidDevices(owner, invalidDevices, true);
            }
            return true;
        }

        /// <summary>
        /// Uses the same rule as IsFullySupportedVapixDevice, applied to camera-management devices.
        /// </summary>
        public bool IsFullySupported(CameraManagementDevice device) => device.ApiMode == ApiModeDto.BASIC_VAPIX && device.ProductType != ProductType.NetworkSwitch;

        public bool SupportsUserManagement(CameraManagementDevice device) => device.ProductType != ProductType.NetworkSwitch && device.ApiMode != ApiModeDto.ONLY_ONVIF;
    }
}
