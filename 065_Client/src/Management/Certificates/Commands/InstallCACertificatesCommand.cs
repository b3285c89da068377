/*
 * Lets the user pick one CA certificate file and checks it against the valid devices that support
 * certificates. A reported issue is shown in a warning box; otherwise the CA install dialog opens
 * with that single certificate. Execute runs synchronously in three steps, any of which can end
 * the command early: filter devices, ask for a file, then evaluate and show. The file's bytes are
 * read and wrapped as a CA certificate before the pre-install service evaluates it for the
 * devices. The chosen folder is stored in the management user settings, so the next file dialog
 * starts there.
 */
using Client.Management.Certificates.Install;
using Client.Management.Settings;

namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Application.Settings;
    using DeviceManagement.List.DeviceList;
    using DeviceManagement.List.DeviceList.Commands;
    using Telvonex.UI.Mvvm;
    using Common.InvalidDevices;
    using CA.Core.Certificates;
    using CA.Core.FeatureToggling;
    using CA.Core.IO;
    using WindowsClientApi.DeviceHandling.Certificates;
    using Properties;

    internal class InstallCACertificatesCommand : CertificateCommandBase
    {
        /// <summary>
        /// Supplies the initial folder of the file dialog and receives the folder of each chosen
        /// file.
        /// </summary>
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IPreInstallService preInstallService;
        /// <summary>
        /// Creates a new install dialog view model for each run.
        /// </summary>
        private readonly Func<InstallCADialogViewModel> installProvider;

        public InstallCACertificatesCommand(IViewService viewService,
                                            IGeneralUserSettings generalUserSettings,
                                            DeviceSelectionCommandParameters deviceSelectionParameters,
                                            IDevelopmentFeatures developmentFeatures,
                                            IDeviceFilterService filterService,
                                            IInvalidDeviceService invalidDeviceService,
                                            ICertificateManagementRemoteService certificateManagementRemoteService,
                                            IManagementUserSettings managementUserSettings,
                                            IPreInstallService preInstallService,
                                            Func<InstallCADialogViewModel> installProvider) 
                                            : base(viewService,
                                                   generalUserSettings,
                                                   deviceSelectionParameters,
                                                   developmentFeatures,
                                                   filterService,
                                                   invalidDeviceService,
                                                   certificateManagementRemoteService)
        {
            this.managementUserSettings = managementUserSettings;
            this.preInstallService = preInstallService;
            this.installProvider = installProvider;
        }

        public override void Execute(object parameter)
        {
            var validDevices = GetValidDevicesWithCertificateSupport( true );
            // Without valid devices the file dialog is never shown.
            if ( !validDevices.Any() )
            {
                return;
            }

            string filePath = GetFilePaths();
            // Any on a string tests for at least one character, so the empty string returned on
            // cancel ends the command here.
            if ( !filePath.Any())
            {
                return;
            }

            ShowInstallDialog( validDevices, filePath );
        }

        /// <summary>
        /// Evaluates the file for the devices, then branches on HasIssue: an issue shows a warning
        /// and stops, otherwise the install dialog opens.
        /// </summary>
        private void ShowInstallDialog( IReadOnlyList<DeviceViewModel> validDevices, string filePath )
        {
            var certificateWithoutIssue = GetCACertificate(validDevices, filePath);
            if ( certificateWithoutIssue.HasIssue )
            {
                // The issue text is inserted into the localized failure message via FormatUI.
                string fullMessage = ResourcesExtension.FormatUI(Resources.CertificateManagement_Failed_Install_CA_Issue,
                    certificateWithoutIssue.Issue);
                ViewService.ShowMessageBox(Owner,
                    fullMessage,
                    Resources.CertificateManagement_InstallCATitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            ShowInstallDialog( certificateWithoutIssue );
        }

        /// <summary>
        /// Shows a single-selection open dialog for .cer and .crt files, starting in the stored
        /// import folder. Returns the chosen path, or an empty string when the dialog is not
        /// confirmed.
        /// </summary>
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

            bool? result = ViewService.ShowOpenFileDialog(Owner, settings);
            // A false or null dialog result both count as cancel.
            if (result == true)
            {
                // The folder derived from the chosen file via GetSafePath becomes the next initial
                // directory; only the first entry of FileNames is used.
                managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(settings.FileNames.First());
                return settings.FileNames.FirstOrDefault();
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the whole file into memory and describes it as a CA certificate with an empty
        /// final argument. File errors from ReadAllBytes propagate out of Execute.
        /// </summary>
        private PreInstallCertificateViewModel GetCACertificate( IReadOnlyList<DeviceViewModel> validDevices, string filePath )
        {
            var certificateToBeInstalled = new CertificateToBeInstalled(filePath, 
                                                                        System.IO.File.ReadAllBytes( filePath ), 
                                                                        CertificateType.CACertificate, 
                                                                        string.Empty );

            return preInstallService.GetPreInstallInfoCA(validDevices, certificateToBeInstalled);
        }

        private void ShowInstallDialog( PreInstallCertificateViewModel certificateWithoutIssue)
        {
            // UpdateCertificates takes a list, so the single certificate is wrapped in a
            // one-element list.
            var certificates = new List< PreInstallCertificateViewModel >{ certificateWithoutIssue };
            var vm = installProvider();
            vm.UpdateCertificates(certificates);
            ViewService.ShowDialog< InstallCADialog >( Owner, vm );
        }
    }
}
