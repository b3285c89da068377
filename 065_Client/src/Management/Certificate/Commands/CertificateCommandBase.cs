/*
 * Shared base for the certificate commands. It enables them only when the CertificateManagement
 * development feature is on. Through GetValidDevices it narrows the user's device selection to
 * devices that can take part in a certificate operation. Derived commands call GetValidDevices
 * first and stop on an empty list. Every refusal path returns an empty list after any message has
 * been shown: mixed servers, the user declining the invalid-device or maintenance prompt, or no
 * usable devices.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Client.Management.Certificate.Commands
{
    internal abstract class CertificateCommandBase : DeviceSelectionWithoutErrorsCommandBase
    {
        protected CertificateCommandBase(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            DevelopmentFeatures = developmentFeatures;
            FilterService = filterService;
            InvalidDeviceService = invalidDeviceService;
        }

        protected IDevelopmentFeatures DevelopmentFeatures { get; set; }

        protected IDeviceFilterService FilterService { get; set; }

        protected IInvalidDeviceService InvalidDeviceService { get; set; }

        public override bool CanExecute(object parameter)
        {
            // Short-circuits on the feature flag, so the base selection checks run only when
            // certificate management is enabled.
            return DevelopmentFeatures.CertificateManagement && base.CanExecute(parameter);
        }

        /// <summary>
        /// Runs its checks in a fixed order and returns an empty list whenever the operation should
        /// not go ahead, so callers need no further messages. Pass false to skip the maintenance
        /// prompt.
        /// </summary>
        protected IList<DeviceViewModel> GetValidDevices(bool showMaintenanceWarning = true)
        {
            // Requires at least one selected device, since First throws on an empty selection.
            // Derived commands later read the server id from the first valid device and rely on
            // this single-server check.
            var serverId = SelectedDevices.First().ServerId;
            var singleServer = SelectedDevices.All(x => x.ServerId == serverId);
            if (!singleServer)
            {
                ViewService.ShowMessageBox(Owner, Resources.Dot1XSettings_MultiServerError_Description,
                    Resources.Dot1XSettings_MultiServerError_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return new List<DeviceViewModel>();
            }

            var connectableDevices = FilterService.GetConnectableVapixDevices(SelectedDevices);
            var validDevices = connectableDevices.Where(device => device.HasCertificateSupport).ToList();
            // Everything selected but not valid is reported, which covers both unreachable devices
            // and connectable ones without certificate support.
            var invalidDevices = CreateInvalidDeviceViewModels(SelectedDevices.Except(validDevices));
            
            // The third argument tells the service whether any valid device remains. A false
            // answer from the dialog aborts with an empty list.
            if (!InvalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return new List<DeviceViewModel>();
            }
            if (showMaintenanceWarning && !ShowMaintenanceWarning(validDevices.Count == 1))
            {
                return new List<DeviceViewModel>();
            }
            return validDevices;
        }

        private static IReadOnlyList<InvalidDeviceViewModel> CreateInvalidDeviceViewModels(
            IEnumerable<DeviceViewModel> invalidDevices)
        {
            var invalidDeviceViewModels = new List<InvalidDeviceViewModel>();
            foreach (var device in invalidDevices)
            {
                // Devices whose 802.1X status is unsupported firmware get a dedicated message
                // instead of their general status text.
                var statusMessage = device.Device.Dot1XStatus ==
                                    WindowsClientApi.DeviceHandling.Certificates.Dot1XStatusDto.UnsupportedFirmware
                    ? Resources.CertificateManagement_Dot1XStatus_UnsupportedFirmware
                    : device.Status;
                invalidDeviceViewModels.Add(new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress,
                    statusMessage));
            }
            return invalidDeviceViewModels;
        }
    }
}
