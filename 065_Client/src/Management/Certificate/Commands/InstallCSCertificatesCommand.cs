/*
 * Walks the user through installing server certificates on the selected devices: pick certificate
 * files, enter passwords, review any problems, then confirm in the install dialog. Execute runs
 * these steps in order and stops as soon as there are no valid devices, no chosen files or no
 * certificate left to install. The password step and the problem review repeat while the user
 * chooses to re-enter passwords after every certificate has failed with at least one wrong
 * password. Each dialog's view model comes from an injected factory. The import folder setting is
 * updated from the files the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Certificate.Install;
using Client.Management.Settings;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;
using Telvonex.UI.Mvvm;
using CA.Core.IO;
using Client.Management.Common.InvalidDevices;
using CertificatePasswordDialog = Client.Management.Certificates.Install.CertificatePasswordDialog;

namespace Client.Management.Certificate.Commands
{
    internal class InstallCSCertificatesCommand : CertificateCommandBase
    {
        /// <summary>
        /// Supplies the folder the file dialog opens in and stores it again after a selection.
        /// </summary>
        private readonly IManagementUserSettings managementUserSettings;
        /// <summary>
        /// The password and pre-install factories take the parameters for their dialog. The install
        /// factory takes none, and its model gets its certificates afterwards.
        /// </summary>
        private readonly Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider;
        private readonly Func<InstallCSDialogViewModel> installProvider;
        private readonly Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider;

        public InstallCSCertificatesCommand(IDevelopmentFeatures developmentFeatures, IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider,
            Func<InstallCSDialogViewModel> installProvider,
            Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService)
        {
            this.managementUserSettings = managementUserSettings;
            this.pwdProvider = pwdProvider;
            this.installProvider = installProvider;
            this.preInstallProvider = preInstallProvider;
        }

        public override void Execute(object parameter)
        {
            var validDevices = GetValidDevices(true);
            if (!validDevices.Any())
            {
                return;
            }

            var filePaths = GetFilePaths();
            if (!filePaths.Any())
            {
                return;
            }

            var certificatesWithoutIssue = GetCertificatesWithoutIssue(validDevices.ToList(), filePaths);

            if (certificatesWithoutIssue.Any())
            {
                // An empty list means a dialog was cancelled or nothing could be installed, so the
                // install dialog is skipped.
                ShowInstallDialog(certificatesWithoutIssue);
            }
        }

        private IReadOnlyList<string> GetFilePaths()
        {
            // Accepts several .pfx or .p12 files at once, starting in the stored import folder.
            var fileDialogSettings = new OpenFileDialogSettings
            {
                Title = Resources.CertificateInstall_SelectFileDialog_CS,
                DefaultExt = ".pfx",
                Filter = Resources.FileFilter_PKCS12CertificateFiles + "|*.pfx;*.p12",
                RestoreDirectory = true,
                MultipleSelect = true,
                InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory
            };
            var dialogResult = ViewService.ShowOpenFileDialog(Owner, fileDialogSettings);
            if (dialogResult == true)
            {
                // The import folder setting is rebuilt from the first chosen file through
                // PathUtilities.GetSafePath, before the list is returned.
                managementUserSettings.DefaultCertificateImportDirectory =
                    PathUtilities.GetSafePath(fileDialogSettings.FileNames.First());
                return fileDialogSettings.FileNames.ToList();
            }

            // A dialog that returns false or null gives an empty list, and that ends Execute.
            return new List<string>();
        }

        private IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(
            IReadOnlyList<DeviceViewModel> validDevices,
            IReadOnlyList<string> filePaths)
        {
            // Stays empty unless a pass ends in All, or in Partial with the review confirmed, so
            // cancelling returns nothing to install.
            var certificatesWithoutIssue = new List<PreInstallCertificateViewModel>();
            var showPasswordDialog = false;
            // Each pass asks for passwords again for the same devices and files. Only a confirmed
            // WrongPassword review starts another pass.
            do
            {
                showPasswordDialog = false;
                // An empty result, for example from a cancelled password dialog, ends the loop
                // with showPasswordDialog still false.
                var certificates = ShowPasswordDialog(validDevices, filePaths);
                if (certificates.Any())
                {
                    var certificatesWithIssue = certificates.Where(c => c.HasIssue).ToList();

                    switch (GetInstallStatus(certificates, certificatesWithIssue))
                    {
                        case InstallStatus.All:
                            certificatesWithoutIssue = certificates.ToList();
                            break;
                        case InstallStatus.Partial:
                        {
                            // The failing certificates are shown with continuing allowed. On
                            // confirm, only the certificates without issue are kept, so 3
                            // certificates with 1 issue leave 2.
                            var dialogResult = ShowPreInstallDialog(certificatesWithIssue, false, true);
                            if (dialogResult == true)
                            {
                                certificatesWithoutIssue = certificates.Except(certificatesWithIssue).ToList();
                            }

                            break;
                        }
                        case InstallStatus.WrongPassword:
                        {
                            // Every certificate failed and at least one failed for a wrong
                            // password, so the review is shown with reenterPassword set.
                            var dialogResult = ShowPreInstallDialog(certificatesWithIssue, true, true);
                            if (dialogResult == true)
                            {
                                showPasswordDialog = true;
                            }

                            break;
                        }
                        case InstallStatus.None:
                            // Nothing can be installed, so the review is shown with
                            // reenterPassword and canContinue both false, and its result is
                            // ignored.
                            ShowPreInstallDialog(certificatesWithIssue, false, false);
                            break;
                    }
                }
            }
            while (showPasswordDialog);

            return certificatesWithoutIssue;
        }

        /// <summary>
        /// Classifies one pass. No issues gives All, and some but not all gives Partial. If every
        /// certificate failed, the result is WrongPassword when any failed for a wrong password,
        /// else None. Example: 4 certificates with 2 failing gives Partial, and 4 with 4 failing,
        /// one of them for a wrong password, gives WrongPassword.
        /// </summary>
        private static InstallStatus GetInstallStatus(
            IReadOnlyList<PreInstallCertificateViewModel> certificates,
            IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue)
        {
            InstallStatus result;
            if (certificatesWithIssue.Any())
            {
                if (certificates.Count != certificatesWithIssue.Count)
                {
                    result = InstallStatus.Partial;
                }
                else
                {
                    result = certificatesWithIssue.Any(c => c.PreInstallResult == CertificatePreInstallResult.WrongPassword) 
                        ? InstallStatus.WrongPassword 
                        : InstallStatus.None;
                }
            }
            else
            {
                result = InstallStatus.All;
            }
            return result;
        }

        /// <summary>
        /// Builds the password dialog for these devices and files with type Server. The prepared
        /// certificates come back only when the dialog returns true.
        /// </summary>
        private IReadOnlyList<PreInstallCertificateViewModel> ShowPasswordDialog(IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> filePaths)
        {
            var parameters = new CertificatePasswordDialogParameters(validDevices, filePaths, CertificateTypeDto.Server);
            var viewModel = pwdProvider(parameters);
            var dialogResult = ViewService.ShowDialog<CertificatePasswordDialog>(Owner, viewModel);
            if (dialogResult == true)
            {
                return viewModel.PreInstallCertificates;
            }

            return new List<PreInstallCertificateViewModel>();
        }

        /// <summary>
        /// Passes both flags into the dialog parameters and returns the dialog's result unchanged,
        /// null included.
        /// </summary>
        private bool? ShowPreInstallDialog(
            IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue,
            bool reenterPassword, bool canContinue)
        {
            var preInstallViewModel = preInstallProvider(new PreInstallCSDialogParameters(certificatesWithIssue, reenterPassword, canContinue));
            return ViewService.ShowDialog<PreInstallCSDialog>(Owner, preInstallViewModel);
        }

        /// <summary>
        /// Creates the install view model, gives it the certificates that have no issue, then shows
        /// the dialog modally.
        /// </summary>
        private void ShowInstallDialog(IReadOnlyList<PreInstallCertificateViewModel> certificatesWithoutIssue)
        {
            var installViewModel = installProvider();
            installViewModel.UpdateCertificates(certificatesWithoutIssue);
            ViewService.ShowDialog<InstallCSDialog>(Owner, installViewModel);
        }

        /// <summary>
        /// Outcome of one password pass, as set by GetInstallStatus.
        /// </summary>
        enum InstallStatus
        {
            All,
            Partial,
            WrongPassword,
            None
        }
    }
}
