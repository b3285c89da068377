/*
 * Opens the Dot1X settings dialog for the valid devices among the current selection. Execute
 * starts an asynchronous run and hands its task to FailOnFaulted rather than awaiting it. The run
 * stops when no device is valid. Otherwise it builds the dialog view model through the injected
 * factory, waits for that model to load CA certificates, and then shows the dialog modally.
 */
using System;
using System.Threading.Tasks;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Certificate.Dot1XSettings;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Management.Common.InvalidDevices;

namespace Client.Management.Certificate.Commands
{
    internal class Dot1XSettingsCommand : CertificateCommandBase
    {
        /// <summary>
        /// Factory that turns the valid devices into the dialog's view model.
        /// </summary>
        private readonly Func<IEnumerable<DeviceViewModel>, Dot1XSettingsDialogViewModel> provider;

        public Dot1XSettingsCommand(IDevelopmentFeatures developmentFeatures, IViewService viewService, IDeviceFilterService filterService, IInvalidDeviceService invalidDeviceService, IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters, Func<IEnumerable<DeviceViewModel>, Dot1XSettingsDialogViewModel> provider) : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService)
        {
            this.provider = provider;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            var validDevices = GetValidDevices(true);
            if (!validDevices.Any())
            {
                return;
            }

            var viewModel = provider(validDevices);
            // The CA certificates are loaded before the dialog opens. If this throws, the dialog
            // is never shown.
            await viewModel.GetCACertificatesAsync();
            ViewService.ShowDialog<Dot1XSettingsDialog>(Owner, viewModel);
        }
    }
}
