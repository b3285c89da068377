/*
 * Opens the change-connection-information dialog for exactly one device whose API mode is
 * supported. When the dialog's view model asks for it afterwards, the command builds a
 * replace-device command from the same selection parameters and runs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceManagement.ChangeConnectionInfo;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <inheritdoc />
    internal class ChangeConnectionInformationCommand : DeviceSelectionCommandBase
    {
        /// <summary>
        /// Kept here because the base class does not expose the parameters, and the replace-device
        /// command needs the same owner and selection.
        /// </summary>
        private readonly DeviceSelectionCommandParameters deviceSelectionParameters;
        private readonly Func<ManageableDeviceDto, IChangeConnectionInformationViewModel> changeConnectionInformationViewModelProvider;
        private readonly Func<DeviceSelectionCommandParameters, ReplaceDeviceCommand> replaceDeviceCommandProvider;

        public ChangeConnectionInformationCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            Func<ManageableDeviceDto, IChangeConnectionInformationViewModel> changeConnectionInformationViewModelProvider,
            Func<DeviceSelectionCommandParameters, ReplaceDeviceCommand> replaceDeviceCommandProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.deviceSelectionParameters = deviceSelectionParameters;
            this.changeConnectionInformationViewModelProvider = changeConnectionInformationViewModelProvider;
            this.replaceDeviceCommandProvider = replaceDeviceCommandProvider;
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            // Enabled only for a selection of exactly one device, so Execute can take the first
            // device safely.
            return SelectedDevices.Count() == 1 && IsValidApiMode(SelectedDevices.First().ApiMode);
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            var device = SelectedDevices.First();
            var viewModel = changeConnectionInformationViewModelProvider(device.Device);

            // The view model is read only after this call returns, so the replace flag reflects
            // what the user chose in the dialog.
            ViewService.ShowDialog<ChangeConnectionInformationView>(Owner, viewModel);

            if (viewModel.ShowReplaceDeviceDialogResult)
            {
                // A new replace command is built for each use from the same parameters and
                // receives the same command parameter.
                replaceDeviceCommandProvider(deviceSelectionParameters).Execute(parameter);
            }
        }

        /// <summary>
        /// Accepts the same API modes as the credentials command: Vapix, VapixWop, Web and Onvif;
        /// Local, Unknown and any other value return false.
        /// </summary>
        private static bool IsValidApiMode(ApiModeDto apiMode)
        {
            switch (apiMode)
            {
                case ApiModeDto.Vapix:
                case ApiModeDto.VapixWop:
                case ApiModeDto.Web:
                case ApiModeDto.Onvif:
                    return true;

                case ApiModeDto.Local:
                case ApiModeDto.Unknown:
                default:
                    return false;
            }
        }
    }
}
