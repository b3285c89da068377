/*
 * Installs one CA certificate file on the filtered devices. Execute runs synchronously up to the
 * file choice: device filtering with the maintenance warning, then an open-file dialog limited to
 * one .cer or .crt file. The async part reads the file and asks the certificate facade for
 * pre-install information for the server and devices. It then either reports the returned issue in
 * a warning or opens the modal install dialog with that single certificate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using CA.Core.IO;
using CA.Core.Text;
using Client.Application.Settings;
using Client.Management.Certificate.Install;
using Client.Management.Common.InvalidDevices;
using Client.Management.Settings;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Commands
{
    internal class InstallCACertificatesCommand : CertificateCommandBase
    {
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly System.Func<InstallCADialogViewModel> installProvider;

        public InstallCACertificatesCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDot1XCertificateFacade certificateFacade,
            System.Func<InstallCADialogViewModel> installProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures,
                filterService, invalidDeviceService)
        {
            this.managementUserSettings = managementUserSettings;
            this.certificateFacade = certificateFacade;
            this.installProvider = installProvider;
        }

        public override void Execute(object parameter)
        {
            var validDevices = GetValidDevices();
            if (!validDevices.Any())
            {
                return;
            }

            // Cancelling the file dialog yields a string with no characters, so Any is false and
            // the command stops.
            var filePath = GetFilePaths();
            if (!filePath.Any())
            {
                return;
            }

            // Only this step is asynchronous; it is started and not awaited, so Execute returns
            // while the facade call runs.
            ShowInstallDialogAsync(validDevices.ToList(), filePath).FailOnFaulted();
        }

        private async Task ShowInstallDialogAsync(List<DeviceViewModel> validDevices, string filePath)
        {
            var certificateWithoutIssue = await GetCACertificateAsync(validDevices, filePath);
            if (certificateWithoutIssue.HasIssue)
            {
                // The issue text reported by the facade goes into the warning, and the install
                // dialog is not opened.
                var message = Format.Text(Resources.CertificateManagement_Failed_Install_CA_Issue, 
                    certificateWithoutIssue.Issue);
                ViewService.ShowMessageBox(Owner, message, Resources.CertificateManagement_InstallCATitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            ShowInstallDialog(certificateWithoutIssue);
        }

        private string GetFilePaths()
        {
            var settings = new OpenFileDialogSettings
            {
                Title = Resources.CertificateInstall_SelectFileDialog_CA,
                DefaultExt = ".cer",
                Filter = Resources.FileFilter_CertificateFiles + "|*.cer;*.crt",
                RestoreDirectory = true,
                MultipleSelect = false,
                InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory
            };
            // Comparing with true treats any result other than true as cancel.
            if (ViewService.ShowOpenFileDialog(Owner, settings) == true)
            {
                // Stores the value PathUtilities.GetSafePath gives for the chosen file as the next
                // dialog's starting directory; this happens only when a file was picked.
                managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(
                    settings.FileNames.First());
                return settings.FileNames.FirstOrDefault();
            }
            return string.Empty;
        }

        private async Task<PreInstallCertificateViewModel> GetCACertificateAsync(
            IReadOnlyList<DeviceViewModel> validDevices, string filePath)
        {
            // The whole file is read into memory and labelled as an authority certificate.
            var fileContent = new CertificateFileDto(filePath, File.ReadAllBytes(filePath),
                CertificateTypeDto.Authority, string.Empty);
            var deviceIds = validDevices.Convert(d => d.DeviceId.Id).ToList();
            // Uses the first device's server for all devices; GetValidDevices has already rejected
            // selections spanning more than one server.
            var serverId = validDevices.First().ServerId;
            var certificate = await certificateFacade.GetPreInstallInfoCAAsync(serverId, deviceIds, fileContent,
                CancellationToken.None);
            return Converter.ToCertificateViewModel(certificate, string.Empty);
        }

        private void ShowInstallDialog(PreInstallCertificateViewModel certificateWithoutIssue)
        {
            // The install dialog takes a list, so the single certificate is wrapped in one.
            var certificates = new List<PreInstallCertificateViewModel> { certificateWithoutIssue };
            var installDialogViewModel = installProvider();
            installDialogViewModel.UpdateCertificates(certificates);
            ViewService.ShowDialog<InstallCADialog>(Owner, installDialogViewModel);
        }
    }
}
