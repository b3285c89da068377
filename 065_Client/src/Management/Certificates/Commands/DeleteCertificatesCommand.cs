/*
 * Lets the user delete certificates from the selected devices. It filters the selection to devices
 * with certificate support and asks the remote service which certificates can be deleted on them.
 * It then shows a modal delete dialog filled with both the devices and the certificates. A new
 * dialog view model is built by the injected factory on every run. Nothing is shown when no device
 * qualifies or when the fetch returns null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CA.Core.Diagnostics;
using CA.Core.FeatureToggling;
using CA.Core.Logging;
using Client.Application.Settings;
using Client.Management.Certificates.Delete;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

namespace Client.Management.Certificates.Commands
{
    internal class DeleteCertificatesCommand : CertificateCommandBase
    {
        private readonly Func<DeleteDialogViewModel> provider;

        public DeleteCertificatesCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<DeleteDialogViewModel> provider)
            : base(
                viewService, 
                generalUserSettings, 
                deviceSelectionParameters, 
                developmentFeatures,
                filterService, 
                invalidDeviceService,
                certificateManagementRemoteService)
        {
            this.provider = provider;
        }

        public override void Execute(object parameter) => ExecuteAsync().FailOnFaulted();

        /// <summary>
        /// Public so callers can await the whole flow; Execute starts it without awaiting it.
        /// </summary>
        public async Task ExecuteAsync()
        {
            var validDevices = GetValidDevicesWithCertificateSupport(true);
            if (!validDevices.Any()) { return; }

            var certificates = await CertificateManagementRemoteService.TryGetCertificatesToDeleteAsync(Owner, validDevices);
            // A null result stops the run before any view model is created, so no dialog appears.
            if (certificates == null) { return; }

            var viewModel = provider();
            viewModel.UpdateDevices(validDevices);
            viewModel.UpdateCertificates(certificates);

            ViewService.ShowDialog<DeleteDialog>(Owner, viewModel);
        }
    }
}
