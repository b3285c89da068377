/*
 * Lets the user delete certificates from the filtered device selection. After GetValidDevices,
 * with the maintenance warning, it creates a fresh delete dialog view model, gives it the devices,
 * loads their certificates through the remote service and shows the dialog modally. Execute hands
 * the async flow to FailOnFaulted and returns without waiting.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Certificate.Delete;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;

namespace Client.Management.Certificate.Commands
{
    internal class DeleteCertificatesCommand : CertificateCommandBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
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
            : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures,
                filterService, invalidDeviceService)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.provider = provider;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        public async Task ExecuteAsync()
        {
            var validDevices = GetValidDevices();
            if (!validDevices.Any())
            {
                return;
            }

            // A new view model comes from the provider on each run, so no state is kept between
            // deletions.
            var viewModel = provider();
            // Devices are set before the certificate fetch; the dialog later passes them to the
            // delete job in OnOkAsync.
            viewModel.UpdateDevices(validDevices);
            var certificates = await certificateManagementRemoteService.GetCertificatesAsync(viewModel, validDevices);
            viewModel.UpdateCertificates(certificates);
            ViewService.ShowDialog<DeleteDialog>(Owner, viewModel);
        }
    }
}
