/*
 * Narrows the user's device selection to the devices whose HTTPS or 802.1X status allows
 * certificate work, for use by the certificate commands that derive from it. Each public getter
 * passes a predicate and a CheckType into GetValidDevices. GetValidDevices keeps connectable
 * devices that match the predicate. It reports every other selected device through the
 * invalid-device dialog, using reasons built by CreateInvalidDeviceViewModels, and can then ask
 * for a maintenance confirmation. An empty result means nothing qualified or the user stopped at
 * one of the dialogs, so callers should do no further work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Commands
{
    internal abstract class CertificateCommandBase : DeviceSelectionWithoutErrorsCommandBase
    {
        /// <summary>
        /// Counts a device as 802.1X-capable only when its status is Enabled or Disabled. Any other
        /// status, such as Unsupported or UnsupportedOperation, makes the device invalid for
        /// 802.1X.
        /// </summary>
        private readonly Func<DeviceViewModel, bool> hasDot1xSupport = delegate (DeviceViewModel device)
        {
            return device.Device.Dot1XStatus == Dot1XStatusDto.Enabled ||
                   device.Device.Dot1XStatus == Dot1XStatusDto.Disabled;
        };

        /// <summary>
        /// Counts a device as HTTPS-capable only when its status is Enabled or Disabled, so
        /// Unsupported, UnsupportedOperation, OnFixedIp and OnDynamicDns all fail.
        /// </summary>
        private readonly Func<DeviceViewModel, bool> hasHttpsSupport = delegate (DeviceViewModel device)
        {
            return device.Device.HttpsStatus == HttpsStatusDto.Enabled ||
                   device.Device.HttpsStatus == HttpsStatusDto.Disabled;
        };

        protected CertificateCommandBase(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            ICertificateManagementRemoteService certificateManagementRemoteService)
            : base(viewService,
                   generalUserSettings,
                   deviceSelectionParameters)
        {
            // These services are kept as protected properties so derived commands can reach the
            // filter, invalid-device and remote-job services after construction.
            DevelopmentFeatures = developmentFeatures;
            FilterService = filterService;
            InvalidDeviceService = invalidDeviceService;
            CertificateManagementRemoteService = certificateManagementRemoteService;
        }

        protected IDevelopmentFeatures DevelopmentFeatures { get; }
        protected IDeviceFilterService FilterService { get; }
        protected IInvalidDeviceService InvalidDeviceService { get; }
        protected ICertificateManagementRemoteService CertificateManagementRemoteService { get; }

        /// <summary>
        /// Requires HasCertificateSupport plus at least one of the two protocols. Invalid-device
        /// reasons are taken from the 802.1X status, and passing false skips the maintenance
        /// confirmation.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> GetValidDevicesWithCertificateSupport(bool showMaintenanceWarning = true)
        {
            return GetValidDevices(device => device.HasCertificateSupport && (hasHttpsSupport(device) || hasDot1xSupport(device)), showMaintenanceWarning, CheckType.Dot1X);
        }

        /// <summary>
        /// Filters on 802.1X alone, always shows the maintenance confirmation, and builds reasons
        /// from the 802.1X status.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> GetValidDevicesWithDot1XSupport()
        {
            return GetValidDevices(hasDot1xSupport, true, CheckType.Dot1X);
        }

        /// <summary>
        /// Filters on HTTPS alone, and the only getter whose invalid-device reasons come from the
        /// HTTPS status.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> GetValidDevicesWithHttpsSupport()
        {
            return GetValidDevices(hasHttpsSupport, true, CheckType.Https);
        }

        /// <summary>
        /// Devices that support both HTTPS and 802.1X, as the combined certificate serves both.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> GetValidDevicesReadyForCombined()
        {
            // Both predicates must hold. A device with HTTPS Enabled but 802.1X Unsupported is
            // therefore rejected, and its reason comes from the 802.1X status.
            return GetValidDevices(device => hasHttpsSupport(device) && hasDot1xSupport(device), true, CheckType.Dot1X);
        }

        /// <summary>
        /// Builds one row per rejected device, starting from the device's own Status text and
        /// replacing it only when the status of the checked protocol maps to a specific message.
        /// </summary>
        private static IReadOnlyList<InvalidDeviceViewModel> CreateInvalidDeviceViewModels(IEnumerable<DeviceViewModel> invalidDevices, CheckType checkType)
        {
            var invalidDevicesList = new List<InvalidDeviceViewModel>();

            foreach (var device in invalidDevices)
            {
                var invalidDeviceReason = device.Status;

                // For example, under a Dot1X check a device whose Dot1XStatus is Unsupported gets
                // the firmware message. A device that was rejected only for not being connectable
                // keeps its Status text.
                if (checkType == CheckType.Dot1X)
                        {
                            switch (device.Device.Dot1XStatus)
                            {
                                case Dot1XStatusDto.Unsupported:
                                    invalidDeviceReason = Resources.CameraManagement_UnsupportedFirmware;
                                    break;
                                case Dot1XStatusDto.UnsupportedOperation:
                                    invalidDeviceReason = Resources.CameraManagement_UnsupportedOperation;
                                    break;
                            }
                        }
                        else
                        {
                            switch (device.Device.HttpsStatus)
                            {
                                case HttpsStatusDto.Unsupported:
                                    invalidDeviceReason = Resources.CameraManagement_UnsupportedFirmware;
                                    break;
                                case HttpsStatusDto.UnsupportedOperation:
                                // A device on a fixed IP or a dynamic DNS name is reported with
                                // the same unsupported-operation message as UnsupportedOperation.
                                case HttpsStatusDto.OnFixedIp:
                                case HttpsStatusDto.OnDynamicDns:
                                    invalidDeviceReason = Resources.CameraManagement_UnsupportedOperation;
                                    break;
                            }
                        }

                // The row is identified by display address and MAC address, so the dialog can show
                // which device failed.
                invalidDevicesList.Add(new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress, invalidDeviceReason));
            }

            return invalidDevicesList;
        }

        /// <summary>
        /// Runs the whole filtering flow and returns either the valid devices or an empty list. The
        /// empty list means the user stopped at the invalid-device dialog or at the maintenance
        /// confirmation.
        /// </summary>
        private IReadOnlyList<DeviceViewModel> GetValidDevices(Func<DeviceViewModel, bool> validationFunc, bool showMaintenanceWarning, CheckType checkType)
        {
            // The connectability filter runs before the predicate, so a device that cannot be
            // connected to never reaches the status checks.
            var available = FilterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices).Where(validationFunc).ToList();
            // Everything selected but not kept counts as invalid, including devices dropped by the
            // connectability filter. Except also yields each device only once.
            var invalidDevicesViewModels = CreateInvalidDeviceViewModels(SelectedDevices.Except(available), checkType);
            // The dialog is told whether any valid devices remain. A false answer aborts the
            // operation even if some devices were valid.
            if (!InvalidDeviceService.ShowInvalidDevices(Owner, invalidDevicesViewModels, available.Any()))
            {
                return new List<DeviceViewModel>();
            }

            // The confirmation is skipped when nothing is valid. The count == 1 flag lets the
            // dialog choose between single-device and multi-device wording.
            if (showMaintenanceWarning && available.Any())
            {
                return ShowMaintenanceWarning(available.Count == 1) ? available : new List<DeviceViewModel>();
            }

            return available;
        }

        /// <summary>
        /// Chooses which protocol status CreateInvalidDeviceViewModels reads when picking the
        /// reason text.
        /// </summary>
        private enum CheckType
        {
            Dot1X,
            Https
        }
    }
}
