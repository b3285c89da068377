/*
 * Opens the certificate operations dialog. The constructor only forwards its services to the base
 * class. Execute builds a fresh view model and shows the dialog over Owner through the view
 * service.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Certificates.Operations;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Common.InvalidDevices;

namespace Client.Management.Certificates.Commands
{
    internal class CertificateOperationsCommand : CertificateCommandBase
    {
        public CertificateOperationsCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            ICertificateManagementRemoteService certificateManagementRemoteService) :
            base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
        }

        public override void Execute(object parameter)
        {
            Log.Debug("Launch Certificate Operations dialog!");
            // The command parameter is ignored. Each run creates a new view model, so no dialog
            // state carries over from an earlier launch.
            var viewModel = new CertificateOperationsDialogViewModel();
            ViewService.ShowDialog<CertificateOperationsDialog>(Owner, viewModel);
        }
    }
}
