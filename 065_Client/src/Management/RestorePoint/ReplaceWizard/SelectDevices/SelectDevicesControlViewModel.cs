/*
 * Lets the user pick a source device and a replacement target device on the same server, then
 * fetches the source's latest restore point. Both devices and that restore point's id are passed
 * to the wizard state. Each selection command filters the device browser with a predicate, shows a
 * message box when no device qualifies, and otherwise opens a selection dialog. A chosen source is
 * kept only if it has a latest restore point, and selectedRestorePoint and SourceDevice are then
 * set together. After either choice, CheckModelAndFirmware compares the restore point's model and
 * firmware with the target and may show a warning, which does not block Next; Next needs only both
 * devices to be set.
 */
using CA.Core.Properties;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.DeviceBrowser;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.Private;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using IViewModelBase = Telvonex.UI.Mvvm.IViewModelBase;

namespace Client.Management.RestorePoint.ReplaceWizard.SelectDevices
{
    internal class SelectDevicesControlViewModel : WizardPageViewModelBase<WizardState>, ISelectDevicesControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IRestorePointService restorePointService;
        private readonly IProgressService progressService;
        private readonly IDeviceBrowserService deviceBrowserService;
        private readonly IDeviceIconPath deviceIconPath;
        private ManageableDeviceDto sourceDevice;
        private ManageableDeviceDto targetDevice;
        /// <summary>
        /// Latest restore point of the source device. It is assigned only in
        /// SelectSourceDeviceAsync, together with SourceDevice, and read by CheckModelAndFirmware
        /// and AppendToWizardData.
        /// </summary>
        private RestorePointMetaDataDto selectedRestorePoint;

        public SelectDevicesControlViewModel(
            IViewService viewService,
            IRestorePointService restorePointService,
            IProgressService progressService,
            IDeviceBrowserService deviceBrowserService,
            IDeviceIconPath deviceIconPath)
        {
            this.viewService = viewService;
            this.restorePointService = restorePointService;
            this.progressService = progressService;
            this.deviceBrowserService = deviceBrowserService;
            this.deviceIconPath = deviceIconPath;
            SelectSourceDeviceCommand = new RelayCommandAsync(SelectSourceDeviceAsync);
            SelectTargetDeviceCommand = new RelayCommand(SelectTargetDevice);
            // Hidden rather than Collapsed, so the warning area keeps its layout space before any
            // check has run.
            WarningMessageVisibility = Visibility.Hidden;
        }
        #region ISelectDevicesControlViewModel

        public ICommand SelectSourceDeviceCommand { get; private set; }

        public ICommand SelectTargetDeviceCommand { get; private set; }

        public override string Title
        {
            get { return Resources.ReplaceWizard_SelectDevices_Title; }
        }

        public ManageableDeviceDto SourceDevice
        {
            get { return sourceDevice; }
            set
            {
                sourceDevice = value;
                // The visibility, text, image and CanNavigateToNext properties all derive from the
                // devices, so every property is re-notified.
                NotifyAllPropertiesChanged();
            }
        }

        public ManageableDeviceDto TargetDevice
        {
            get { return targetDevice; }
            set
            {
                targetDevice = value;
                NotifyAllPropertiesChanged();
            }
        }

        public Visibility SourceDeviceImageVisibility
        {
            get
            {
                if (SourceDevice == null)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility TargetDeviceImageVisibility
        {
            get
            {
                if (TargetDevice == null)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public string SourceDeviceText
        {
            get
            {
                if (SourceDevice == null)
                    return Resources.ReplaceWizard_SelectDevices_SelectDevice;
                // Two lines: the address, then the MAC address.
                return SourceDevice.Address + Environment.NewLine + SourceDevice.MacAddress;
            }
        }

        public string TargetDeviceText
        {
            get
            {
                if (TargetDevice == null)
                    return Resources.ReplaceWizard_SelectDevices_SelectDevice;
                return TargetDevice.Address + Environment.NewLine + TargetDevice.MacAddress;
            }
        }

        public override bool CanNavigateToNext
        {
            // The model and firmware warning plays no part here, so a mismatched pair can still
            // move on.
            get { return SourceDevice != null && TargetDevice != null; }
        }

        public ImageSource SourceDeviceImage
        {
            get { return DeviceToImage(SourceDevice); }
        }

        public ImageSource TargetDeviceImage
        {
            get { return DeviceToImage(TargetDevice); }
        }

        public Visibility WarningMessageVisibility
        {
            get { return Get<Visibility>(nameof(WarningMessageVisibility)); }
            set { Set(value, nameof(WarningMessageVisibility)); }
        }

        public string WarningMessageText
        {
            get { return Get<string>(nameof(WarningMessageText)); }
            set { Set(value, nameof(WarningMessageText)); }
        }

        #endregion //ISelectDevicesControlViewModel

        #region IWizardPage

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            return Task.CompletedTask;
        }
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);
            // Nothing is written when moving backward. When SourceDevice came from the source
            // command, selectedRestorePoint was assigned in the same step.
            if (direction == WizardDirection.Forward)
            {
                wizardState.SourceDevice = SourceDevice;
                wizardState.TargetDevice = TargetDevice;
                wizardState.SelectedRestorePointId = selectedRestorePoint.RestorePointId;
            }
        }

        #endregion //IWizardPage

        #region private

        private async Task SelectSourceDeviceAsync()
        {
            // Source candidates must not have NetworkStatus.Error. Once a target is chosen, they
            // must also be on the target's server without being the target itself.
            Func<DeviceManagement.List.DeviceList.DeviceViewModel, bool> selector = m =>
            {
                return m.NetworkStatus != NetworkStatus.Error && InSameServer(m, TargetDevice);
            };

            // When no device passes the filter, a message is shown and the dialog is not opened.
            if (!deviceBrowserService.HasDevices(selector))
            {
                viewService.ShowMessageBox(
                    this,
                    Resources.ReplaceDevice_NoSuitableSource,
                    Resources.ReplaceDevice_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            var selectedDevice = deviceBrowserService.ShowSelectDeviceDialog(
                this,
                Resources.ReplaceWizard_SelectSourceDevice_Title,
                selector,
                SourceDevice);
            // With no selection, the current source and restore point stay as they were.
            if (selectedDevice != null)
            {
                // The lookup runs inside the progress display with its cancellation token. The
                // failure text is registered against Exception, the base of all exception types,
                // before the call.
                await progressService.ShowProgressAsync(this,
                    async (model, ct) =>
                    {
                        model.Title = Resources.ReplaceDevice_Title;
                        model.Message = Resources.ReplaceDevice_RetrievingLatestRestorePoint;
                        model.AddErrorMessage<Exception>(Resources.ReplaceDevice_FailedToRetrieveLatestRestorePoint);
                        var id = new WindowsClientApi.Common.IdDto(selectedDevice.ServerId, selectedDevice.Id.Value);
                        var lastrestorePointOrNull = await restorePointService.GetLatestRestorePointAsync(id, ct);
                        if (lastrestorePointOrNull == null)
                        {
                            // A device without a restore point cannot be a source. The progress
                            // display is closed, the case is logged and reported, and the previous
                            // source and restore point are kept.
                            model.Hide();
                            Log.Info("No restore point created for device {0}.", selectedDevice);
                            viewService.ShowMessageBox(
                                this,
                                Resources.ReplaceDevice_NoRestorePoints,
                                Resources.ReplaceDevice_Title,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                            return;
                        }

                        // The restore point is stored before CheckModelAndFirmware runs, so
                        // picking a new source re-evaluates the warning against an already chosen
                        // target.
                        selectedRestorePoint = lastrestorePointOrNull;
                        SourceDevice = selectedDevice;
                        CheckModelAndFirmware();
                        NotifyAllPropertiesChanged();
                    });
            }
        }

        private void SelectTargetDevice()
        {
            Func<DeviceManagement.List.DeviceList.DeviceViewModel, bool> selector = m =>
            {
                // Target candidates are filtered on HasError rather than network status. They must
                // share the source's server without being the source.
                return !m.HasError && InSameServer(m, SourceDevice);
            };

            if (!deviceBrowserService.HasDevices(selector))
            {
                viewService.ShowMessageBox(
                    this,
                    Resources.ReplaceDevice_NoSuitableReplacements,
                    Resources.ReplaceDevice_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            var selectedDevice = deviceBrowserService.ShowSelectDeviceDialog(
                this,
                Resources.ReplaceWizard_SelectTargetDevice_Title,
                selector,
                TargetDevice);
            if (selectedDevice != null)
            {
                TargetDevice = selectedDevice;
                CheckModelAndFirmware();
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// With no other device chosen yet, every candidate passes; otherwise the candidate needs
        /// the same ServerId and a different Id. Example: other device on server A with Id 5;
        /// candidate A/7 passes, while A/5 and B/7 fail.
        /// </summary>
        private static bool InSameServer(DeviceManagement.List.DeviceList.DeviceViewModel m,
            ManageableDeviceDto serverDevice)
        {
            if (serverDevice != null)
            {
                return m.Device.ServerId == serverDevice.ServerId && m.Device.Id != serverDevice.Id;
            }
            return true;
        }

        private void CheckModelAndFirmware()
        {
            // Until both a restore point and a target exist there is nothing to compare, so the
            // warning stays hidden.
            if (selectedRestorePoint == null || TargetDevice == null)
            {
                WarningMessageVisibility = Visibility.Hidden;
                return;
            }

            var deviceModelAndFirmwareCompatible = IsSameModelAndFirmware(selectedRestorePoint, TargetDevice);
            if (deviceModelAndFirmwareCompatible)
            {
                WarningMessageVisibility = Visibility.Hidden;
                return;
            }

            WarningMessageVisibility = Visibility.Visible;
            // Message arguments in order: restore point model, restore point firmware, target
            // model, target firmware.
            WarningMessageText = Resources.ReplaceWizard_ModelFirmwareWarningMessage_Device.FormatUI(
                selectedRestorePoint.DeviceModel,
                selectedRestorePoint.FirmwareVersion,
                TargetDevice.Model,
                TargetDevice.FirmwareVersion
                );
        }

        private static bool IsSameModelAndFirmware(RestorePointMetaDataDto restorePoint,
            ManageableDeviceDto device)
        {
            // Both values must be equal; a matching model with a different firmware still returns
            // false and shows the warning.
            return restorePoint.DeviceModel == device.Model &&
                   restorePoint.FirmwareVersion == device.FirmwareVersion;
        }

        private ImageSource DeviceToImage(ManageableDeviceDto device)
        {
            if (device == null)
                return null;
            // Always the white icon with Ok status, whatever the device's real state. A null
            // device gives no image, matching the Collapsed image visibility.
            return deviceIconPath.GetWhiteIcon(device.ProductType, DeviceIconStatus.Ok);
        }

        #endregion private
    }
}
