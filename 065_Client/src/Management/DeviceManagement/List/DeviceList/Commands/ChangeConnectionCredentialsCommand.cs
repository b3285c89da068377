/*
 * Opens the change-connection-credentials dialog for a multi-device selection. CanExecute needs at
 * least two selected devices with at least one of them using a supported API mode. Execute passes
 * only the supported devices to a view model factory and shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceManagement.ChangeConnectionCredentials;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <inheritdoc />
    internal class ChangeConnectionCredentialsCommand : DeviceSelectionCommandBase
    {
        private readonly Func<IList<ManageableDeviceDto>, ChangeConnectionCredentialsViewModel> changeCredentialsInformationViewModelProvider;

        public ChangeConnectionCredentialsCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            Func<IList<ManageableDeviceDto>, ChangeConnectionCredentialsViewModel> changeCredentialsInformationViewModelProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.changeCredentialsInformationViewModelProvider = changeCredentialsInformationViewModelProvider;
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            // Needs more than one selected device, for example 2 or more, and at least one of them
            // with a supported API mode; a single device never enables this command.
            return SelectedDevices.Count() > 1 && SelectedDevices.Any(IsValidApiMode);
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            // Drops unsupported devices before building the dialog, so 3 selected devices with one
            // Local device give the dialog 2 DTOs.
            var selectedDevices = SelectedDevices.Where(IsValidApiMode).Select(d => d.Device).ToList();
            var changeCredentialsViewModel = changeCredentialsInformationViewModelProvider(selectedDevices);
            ViewService.ShowDialog<ChangeConnectionCredentialsView>(Owner, changeCredentialsViewModel);
        }

        /// <summary>
        /// Vapix, VapixWop, Web and Onvif are accepted; Local, Unknown and any other value are
        /// rejected.
        /// </summary>
        private static bool IsValidApiMode(DeviceViewModel deviceViewModel)
        {
            switch (deviceViewModel.ApiMode)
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
