/*
 * Drives the steps before certificates are installed: picking PKCS#12 files, collecting passwords
 * through a dialog, and dropping files that cannot be used. GetFilePaths returns the chosen paths
 * and remembers their folder. GetCertificatesWithoutIssue then takes those paths with the target
 * devices and shows the password dialog again for as long as the outcome counts as a wrong
 * password. The dialog view model, built by an injected factory, produces the pre-install results.
 * GetInstallStatus classifies those results, and WarnAndRemoveInvalidCertificates filters them.
 * The user settings object is the only state kept across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Telvonex.UI.Mvvm;

using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.Settings;
using Client.Properties;

using CA.Core.IO;

using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
    internal class InstallCertificateService : IInstallCertificateService
    {
        public InstallCertificateService(
            IManagementUserSettings managementUserSettings,
            Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider,
            Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider)
        {
            this.managementUserSettings = managementUserSettings;
            this.pwdProvider = pwdProvider;
            this.preInstallProvider = preInstallProvider;
        }

        /// <summary>
        /// Read for the file dialog's starting folder and written after each successful selection,
        /// so the next dialog opens where the last one picked from.
        /// </summary>
        private readonly IManagementUserSettings managementUserSettings;
        /// <summary>
        /// Factory that builds the password dialog view model from its parameters; it is called
        /// once each time the dialog is shown.
        /// </summary>
        private readonly Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider;
        private readonly Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider;

        public IReadOnlyList<string> GetFilePaths(IViewService viewService, IViewModelBase owner,
            CertificateTypeDto certificateType)
        {
            OpenFileDialogSettings settings = new OpenFileDialogSettings
                {
                    Title = GetTitle(certificateType),
                    DefaultExt = ".pfx",
                    Filter = Resources.FileFilter_PKCS12CertificateFiles + "|*.pfx;*.p12",
                    RestoreDirectory = true,
                    MultipleSelect = true,
                    InitialDirectory = this.managementUserSettings.DefaultCertificateImportDirectory
                };

            // The result is compared with true, so anything other than a confirmed selection falls
            // through to the empty list.
            if (viewService.ShowOpenFileDialog(owner, settings) == true)
            {
                // The remembered import folder comes from the first selected file, passed through
                // PathUtilities.GetSafePath.
                this.managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(settings.FileNames.First());
                return settings.FileNames.ToList();
            }
            // Cancelling yields an empty list rather than null, so callers can test Any()
            // directly.
            return new List<string>();
        }

        /// <summary>
        /// Re-shows the password dialog while GetInstallStatus reports WrongPassword, which happens
        /// only when every certificate has an issue and at least one issue is a wrong password. A
        /// cancelled dialog gives an empty list, which ends the loop. Whatever the last dialog
        /// produced then goes through WarnAndRemoveInvalidCertificates.
        /// </summary>
        public IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(
            IViewService viewService, IViewModelBase owner, IReadOnlyList<DeviceViewModel> validDevices,
            IReadOnlyList<string> filePaths,
            CertificateTypeDto certificateType)
        {
            bool stayInDialog;
            IReadOnlyList<PreInstallCertificateViewModel> preInstalledCertificates;

            do
            {
                stayInDialog = false;
                preInstalledCertificates = ShowPasswordDialog(owner, viewService, validDevices, filePaths, certificateType);

                // An empty result, as from a cancelled dialog, skips classification and leaves
                // stayInDialog false, so the loop exits.
                if (preInstalledCertificates.Any())
                {
                    var certificateViewModelsWithIssue = preInstalledCertificates
                        .Where(c => c.HasIssue)
                        .ToList();
                    var installStatus = GetInstallStatus(preInstalledCertificates, certificateViewModelsWithIssue);

                    // Only WrongPassword repeats the dialog; All, Partial and None all move on.
                    // Example: two files, one accepted and one with a wrong password, gives
                    // Partial, so the dialog is not shown again.
                    if (installStatus == InstallStatus.WrongPassword)
                    {
                        stayInDialog = true;
                    }
                }
            }
            while (stayInDialog);
            return WarnAndRemoveInvalidCertificates(viewService, owner, preInstalledCertificates);
        }

        /// <summary>
        /// The result is All when nothing has an issue, which includes an empty list. It is Partial
        /// when some but not all certificates have issues. When all have issues, it is
        /// WrongPassword if any of them is a wrong password, and None otherwise. Example: 3
        /// certificates, all 3 with issues, one of them WrongPassword, gives WrongPassword.
        /// </summary>
        private static InstallStatus GetInstallStatus(
            IReadOnlyList<PreInstallCertificateViewModel> certificates,
            IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue)
        {
            InstallStatus status;
            if (certificatesWithIssue.Any())
            {
                if (certificates.Count != certificatesWithIssue.Count)
                {
                    status = InstallStatus.Partial;
                }
                else if (certificatesWithIssue.Any(c =>
                             c.PreInstallResult == CertificatePreInstallResult.WrongPassword))
                {
                    status = InstallStatus.WrongPassword;
                }
                else
                {
                    status = InstallStatus.None;
                }
            }
            else
            {
                status = InstallStatus.All;
            }
            return status;
        }

        /// <summary>
        /// A new parameters object and view model are built for every showing.
        /// PreInstallCertificates is returned only when the dialog closes with true; any other
        /// result gives an empty list.
        /// </summary>
        private IReadOnlyList<PreInstallCertificateViewModel> ShowPasswordDialog(IViewModelBase owner,
            IViewService viewService,
            IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> filePaths,
            CertificateTypeDto certificateType)
        {
            CertificatePasswordDialogParameters parameters =
                new CertificatePasswordDialogParameters(validDevices, filePaths, certificateType);
            CertificatePasswordDialogViewModel certificatePasswordDialogViewModel = this.pwdProvider(parameters);
            if (viewService.ShowDialog<CertificatePasswordDialog>(owner, certificatePasswordDialogViewModel) == true)
            {
                return certificatePasswordDialogViewModel.PreInstallCertificates;
            }
            return new List<PreInstallCertificateViewModel>();
        }

        /// <summary>
        /// Classification produced by GetInstallStatus; only WrongPassword changes control flow in
        /// the caller.
        /// </summary>
        private enum InstallStatus
        {
            All,

            Partial,

            WrongPassword,

            None
        }

        /// <summary>
        /// Maps the certificate type to the file dialog title. ExternalCA and CA share one title,
        /// and any other value throws through Asserter.FailException.
        /// </summary>
        private static string GetTitle(CertificateTypeDto certificateType)
        {
            switch (certificateType)
            {
                case CertificateTypeDto.Client:
                    return Resources.CertificateInstall_SelectFileDialog_Client;
                case CertificateTypeDto.Server:
                    return Resources.CertificateInstall_SelectFileDialog_Server;
                case CertificateTypeDto.ClientServer:
                    return Resources.CertificateInstall_SelectFileDialog_ClientServer;
                case CertificateTypeDto.ExternalCA:
                case CertificateTypeDto.CA:
                    return Resources.CertificateInstall_SelectFileDialog_ExternalCA;
                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException("Invalid certificate type:{0}", certificateType);
            }
        }

        /// <summary>
        /// Drops certificates whose Issue text contains "Invalid file format". If the list is
        /// non-empty and every entry matches, the user sees an error message box and an empty list
        /// is returned. Otherwise the matching entries are removed without any message. Example: 3
        /// files with 1 invalid returns the other 2 and shows nothing.
        /// </summary>
        private IReadOnlyList<PreInstallCertificateViewModel> WarnAndRemoveInvalidCertificates(
            IViewService viewService,
            IViewModelBase owner, IReadOnlyList<PreInstallCertificateViewModel> certificates)
        {
            List<PreInstallCertificateViewModel> invalidatedCertificates = new List<PreInstallCertificateViewModel>();

            foreach (var certificateViewModel in certificates)
            {
                if (certificateViewModel.Issue.Contains("Invalid file format"))
                {
                    invalidatedCertificates.Add(certificateViewModel);
                }
            }
            // The Any() check covers empty input: there both counts are 0, and without the check a
            // message would be shown for no files.
            if (certificates.Any() && certificates.Count == invalidatedCertificates.Count)
            {
                viewService.ShowMessageBox(owner, "Selected file(s) are in an invalid file format!", "Invalid file",
                    MessageBoxButton.OK, MessageBoxImage.Hand);

                return new List<PreInstallCertificateViewModel>();
            }

            return certificates.Except(invalidatedCertificates).ToList();
        }
    }
}
