/*
 * Installs certificate-and-key files on the selected devices and then starts a combined enable job
 * for them. Execute starts ExecuteAsync without awaiting it. ExecuteAsync is a chain of gates: it
 * needs valid devices, then chosen files, then certificates that pass the pre-install check, and
 * finally an install dialog result of true. An empty result at any gate ends the command with no
 * message, except for the single-device case. Only the last step calls the remote service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Common;
using Client.Common.UI.Dialogs;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Commands
{
    internal class CombinedSettingsCommand : PassphraseCertificateCommandBase
    {
        /// <summary>
        /// These services are also passed to the base constructor. These copies are the ones
        /// ExecuteAsync uses.
        /// </summary>
        private readonly IViewService viewService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IInstallCertificateService installCertificateService;

        public CombinedSettingsCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<PasswordDialogViewModel> passProvider,
            IServerInformationService serverInformationService,
            IPreInstallService preInstallService,
            IInstallCertificateService installCertificateService) :
            base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService, passProvider, serverInformationService, preInstallService)
        {
            this.viewService = viewService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.installCertificateService = installCertificateService;
        }

        public override void Execute(object parameter)
        {
            // ICommand.Execute returns void, so the task is handed to FailOnFaulted instead of
            // being awaited.
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            // With no valid device, the command stops before any file selection is asked for.
            var devicesReadyForCombined = GetValidDevicesReadyForCombined();

            if (!devicesReadyForCombined.Any())
            {
                return;
            }

            // Only files of the CertificateAndKey type are requested, and an empty list ends the
            // command.
            var certificatePaths = installCertificateService.GetFilePaths(viewService, Owner, CertificateTypeDto.CertificateAndKey);

            if (!certificatePaths.Any())
            {
                return;
            }

            // Several files for one device are refused with a message. For example, 1 device and 2
            // files stops here, while 3 devices and 2 files goes on.
            if (devicesReadyForCombined.Count == 1 && certificatePaths.Count > 1)
            {
                viewService.ShowMessageBox(Owner, Resources.InstallSeveralClientCertOnSingleDevice_MessageboxText, Resources.InstallSeveralClientCertOnSingleDevice_MessageboxTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The service checks the chosen files against the device list and returns only the
            // certificates without issue. If none are left, there is nothing to install.
            var preInstallCertificates = installCertificateService.GetCertificatesWithoutIssue(viewService, Owner, devicesReadyForCombined.ToList(), certificatePaths, CertificateTypeDto.CertificateAndKey);

            if (!preInstallCertificates.Any())
            {
                return;
            }

            var installDialogResult = installCertificateService.ShowInstallDialog(viewService, Owner, preInstallCertificates);
            // Only a result equal to true starts the job. Any other result ends the command
            // without a remote call.
            if (installDialogResult == true)
            {
                // The job receives the checked certificates, not the raw file paths.
                await certificateManagementRemoteService.StartEnableCombinedJobAsync(Owner, preInstallCertificates.ToList());
            }
        }
    }
}
