/*
 * Handles a firmware rollback request for the devices selected in the list. Execute splits the
 * selection into connectable and non-connectable devices and lets the invalid-device service
 * report the non-connectable ones, which may stop the command. It then shows a maintenance warning
 * and either shows a confirmation dialog or, when a registry flag is present, skips the dialog.
 * The rollback job is then started on the server asynchronously. Server concurrency and
 * communication failures are logged and shown in a message box.
 */
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.ClientRegistry;
using Client.Common.UI.ValidationRules;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Firmware.Private.Rollback;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Exception = System.Exception;
using WindowsClientApi.DeviceHandling.FirmwareRollback;
using WindowsClientApi.Common;
using Client.Common;
using MessageBox = System.Windows.MessageBox;

namespace Client.Management.Firmware.Private
{
    internal class FirmwareRollbackCommand : DeviceSelectionWithoutErrorsCommandBase, IFirmwareRollbackCommand
    {
        /// <summary>
        /// The mere presence of this registry key suppresses the confirmation dialog; its stored
        /// value is never compared.
        /// </summary>
        private const string HideFirmwareRollbackWarningKey = "HideFirmwareRollbackWarning";

        private readonly IViewService viewService;
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IFirmwareRollbackFacade firmwareRollbackFacade;
        private readonly IClientRegistryAccessor registryAccessor;
        /// <summary>
        /// Factory that builds the dialog view model for the chosen server and device IDs.
        /// </summary>
        private readonly Func<IEnumerable<IdDto>, FirmwareRollbackDialogViewModel> dialogProvider;

        public FirmwareRollbackCommand(IViewService viewService, IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService, IInvalidDeviceService invalidDeviceService,
            DeviceSelectionCommandParameters deviceSelectionParameters, IFirmwareRollbackFacade firmwareRollbackFacade, 
            IClientRegistryAccessor registryAccessor, Func<IEnumerable<IdDto>, FirmwareRollbackDialogViewModel> dialogProvider)
             : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.viewService = viewService;
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.firmwareRollbackFacade = firmwareRollbackFacade;
            this.dialogProvider = dialogProvider;
            this.registryAccessor = registryAccessor;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            var connectableDevices = filterService.GetConnectableVapixDevices(SelectedDevices);
            // Both groups go to the invalid-device service, together with whether any connectable
            // device exists; a false result aborts the command.
            var nonConnectableDevices = SelectedDevices.Except(connectableDevices);

            if (!invalidDeviceService.ShowInvalidDevices(Owner, nonConnectableDevices, connectableDevices.Any()))
                return;

            // The argument is true only when exactly one connectable device is selected; a false
            // result stops the command.
            if (!ShowMaintenanceWarning(connectableDevices.Count == 1))
                return;

            // When nothing is connectable, the checks above can still pass; in that case nothing
            // is started.
            if (connectableDevices.Any())
            {
                // This is a deferred query, so each enumeration below builds new IdDto objects
                // from the current selection.
                var devices = connectableDevices.Select(deviceViewModel => new IdDto(deviceViewModel.Device.ServerId, deviceViewModel.Device.Id.Value));

                // The view model is built even when the registry flag causes the dialog to be
                // skipped.
                var dialog = dialogProvider(devices);

                if (!CheckFirmwareRollbackWarningKey())
                {
                    var dialogResult = viewService.ShowDialog<FirmwareRollbackDialog>(Owner, dialog);
                    // ShowDialog returns a nullable bool; only an explicit true proceeds, so
                    // cancelling or closing the window leaves the devices untouched.
                    if (dialogResult == true)
                    {
                        // The flag is stored only after confirmation, so declining the dialog
                        // never hides it in future.
                        if (dialog.DoNotShowAgain)
                        {
                            Log.Debug("Do not show this again!");
                            CreateFirmwareRollbackWarningKey();
                        }

                        // The task is not awaited, so Execute returns before the job request
                        // completes; faults are passed to FailOnFaulted.
                        RollbackFirmwareAsync(devices).FailOnFaulted();
                    }
                }
                else
                {
                    RollbackFirmwareAsync(devices).FailOnFaulted();
                }
            }
        }

        private async Task RollbackFirmwareAsync(IEnumerable<IdDto> devices)
        {
            // A null or empty device list is rejected before logging and before the server is
            // contacted.
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());

            Log.Info("ControlEvent - Rollback firmware on {0} devices", devices.Count());
            try
            {
                await firmwareRollbackFacade.StartFirmwareRollbackJobAsync(devices);
            }
            catch (ServerConcurrencyException ex)
            {
                LogAndShowErrorMessage(ex);
            }
            catch (CommunicationException ex)
            {
                LogAndShowErrorMessage(ex);
            }
        }

        private void LogAndShowErrorMessage(Exception ex)
        {
            Log.Warn("Could not contact server {0}", ex);
            ViewService.ShowMessageBox(Owner, Resources.Firmware_Rollback_Failed, Resources.Firmware_Rollback_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void CreateFirmwareRollbackWarningKey()
        {
            // The written text is irrelevant; CheckFirmwareRollbackWarningKey tests only whether a
            // value exists.
            registryAccessor.TrySet(HideFirmwareRollbackWarningKey, "set");
        }

        private bool CheckFirmwareRollbackWarningKey()
        {
            string doNotShowFirmwareRollbackWarningValue;
            // The TryGet result is ignored; a non-null value is taken to mean the key exists, so
            // true suppresses the dialog.
            registryAccessor.TryGet(HideFirmwareRollbackWarningKey, out doNotShowFirmwareRollbackWarningValue);
            return doNotShowFirmwareRollbackWarningValue != null;
        }
    }
}
