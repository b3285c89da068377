/*
 * Installs client or server certificates from PKCS#12 files chosen by the user onto the selected
 * devices. Execute runs a fixed chain of modal steps: pick devices that support the requested
 * type, pick files, and refuse several files for a single device. It then collects passwords and
 * pre-install checks, and finally shows the install dialog with only the certificates that passed.
 * Each step returns an empty list on cancel, which ends the chain. The password dialog repeats
 * when every certificate failed, at least one failed on its password, and the user chooses to
 * re-enter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using CA.Core.FeatureToggling;
using CA.Core.IO;
using CA.Core.Logging;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Certificates.Install;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Settings;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using WindowsClientApi.DeviceHandling.Certificates;
using CertificateTypeDto = WindowsClientApi.DeviceHandling.Certificates.CertificateTypeDto;

using ClientProperties = Client.Properties;

namespace Client.Management.Certificates.Commands
{
    internal class InstallCSCertificatesCommand : CertificateCommandBase
    {
        /// <summary>
        /// Outcome of the pre-install check over a whole batch, computed by GetInstallStatus and
        /// used to choose the branch in GetCertificatesWithoutIssue.
        /// </summary>
        private enum InstallStatus
        {
            All,
            Partial,
            WrongPassword,
            None,
        }

        private readonly IManagementUserSettings managementUserSettings;
        /// <summary>
        /// Factories for dialog view models, so each dialog opens with a new view model; the
        /// parameterised ones receive their inputs through the dialog parameter objects.
        /// </summary>
        private readonly Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider;
        private readonly Func<InstallCSDialogViewModel> installProvider;
        private readonly Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider;

        private readonly IViewService viewService;
        private readonly IViewModelBase owner;

        public InstallCSCertificatesCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            IViewModelBase owner,
            Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider,
            Func<InstallCSDialogViewModel> installProvider,
            Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider)
            : base(
                viewService, 
                generalUserSettings, 
                deviceSelectionParameters, 
                developmentFeatures,
                filterService, 
                invalidDeviceService,
                certificateManagementRemoteService)
        {
            this.managementUserSettings = managementUserSettings;
            this.pwdProvider = pwdProvider;
            this.installProvider = installProvider;
            this.preInstallProvider = preInstallProvider;

            this.viewService = viewService;
            this.owner = owner;
        }

        public override void Execute(object parameter)
        {
            // The command parameter must be a boxed CertificateTypeDto or the cast throws.
            // Dot1XClient filters devices on Dot1X support, and every other type,
            // OnvifClientServer included, filters on HTTPS support.
            var certificateType = (CertificateTypeDto)parameter;
            var validDevices = certificateType == CertificateTypeDto.Dot1XClient ? GetValidDevicesWithDot1XSupport() : GetValidDevicesWithHttpsSupport();
            if (!validDevices.Any())
            {
                return;
            }

            var filePaths = GetFilePaths(certificateType);
            if (!filePaths.Any())
            {
                return;
            }

            // Several files for one device is refused with an informational message. One file for
            // several devices, or several files for several devices, goes on.
            if (validDevices.Count == 1 && filePaths.Count > 1)
            {
                string title = certificateType == CertificateTypeDto.Dot1XClient 
                    ? ClientProperties.Resources.InstallSeveralClientCertOnSingleDevice_MessageboxTitle
                    : ClientProperties.Resources.InstallSeveralServerCertOnSingleDevice_MessageboxTitle;
                string message = certificateType == CertificateTypeDto.Dot1XClient 
                    ? ClientProperties.Resources.InstallSeveralClientCertOnSingleDevice_MessageboxText
                    : ClientProperties.Resources.InstallSeveralServerCertOnSingleDevice_MessageboxText;
                var err = certificateType == CertificateTypeDto.Dot1XClient ? 
                    UserInteractionTelemetryResources.MultipleClientCertificatesOnSingleDeviceNotSupported : 
                    UserInteractionTelemetryResources.MultipleServerCertificatesOnSingleDeviceNotSupported;
                viewService.ShowMessageBoxWithTelemetry(owner, message, title, MessageBoxButton.OK, MessageBoxImage.Information, err);
                return;
            }

            // An empty result means the user cancelled a step or nothing passed the checks, and
            // then no install dialog opens.
            var certificatesWithoutIssue = GetCertificatesWithoutIssue(validDevices.ToList(), filePaths, certificateType);
            if (certificatesWithoutIssue.Any())
            {
                ShowInstallDialog(certificatesWithoutIssue);
            }
        }

        private IReadOnlyList<string> GetFilePaths(CertificateTypeDto certificateType)
        {
            var settings = new OpenFileDialogSettings
                               {
                                   Title = GetTitle(certificateType),
                                   DefaultExt = ".pfx",
                                   Filter = ClientProperties.Resources.FileFilter_PKCS12CertificateFiles + "|*.pfx;*.p12",
                                   RestoreDirectory = true,
                                   MultipleSelect = true,
                                   InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory,
                               };

            // The dialog result is a nullable bool and only true counts as a selection, so both
            // cancel and null yield an empty list.
            var result = ViewService.ShowOpenFileDialog(Owner, settings);
            if (result == true)
            {
                // The first selected file is passed through PathUtilities.GetSafePath and stored
                // as the next starting directory, so later imports start where this one picked its
                // files.
                managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(settings.FileNames.First());
                return settings.FileNames.ToList();
            }
            return new List<string>();
        }

        private IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(
            IReadOnlyList<DeviceViewModel> validDevices, 
            IReadOnlyList<string> filePaths,
            CertificateTypeDto certificateType)
        {
            // Stays empty unless the All or Partial branch assigns it. Cancelling, the None case
            // and a declined re-entry therefore all return an empty list.
            IReadOnlyList<PreInstallCertificateViewModel> certificatesToInstall = new List<PreInstallCertificateViewModel>();
            bool wrongPassword;
            do
            {
                // Reset on each pass so that only an explicit choice to re-enter passwords repeats
                // the loop. Cancelling the password dialog gives no certificates and ends the
                // loop.
                wrongPassword = false;
                var certificates = ShowPasswordDialog(validDevices, filePaths, certificateType);
                if (certificates.Any())
                {
                    var certificatesWithIssue = certificates.Where(c => c.HasIssue).ToList();
                    switch (GetInstallStatus(certificates, certificatesWithIssue))
                    {
                        case InstallStatus.All:
                            certificatesToInstall = certificates.ToList();
                            break;
                        // The user sees the failed certificates and may continue with the rest.
                        // For example, with three certificates and one issue, the other two are
                        // installed if the dialog returns true.
                        case InstallStatus.Partial:
                            if (ShowPreInstallDialog(certificatesWithIssue, false, true) == true)
                            {
                                certificatesToInstall = certificates.Except(certificatesWithIssue).ToList();
                            }
                            break;
                        // Every certificate failed and at least one failed on its password. The
                        // dialog offers re-entry, and a true result reopens the password dialog
                        // with the same devices and files.
                        case InstallStatus.WrongPassword:
                            if (ShowPreInstallDialog(certificatesWithIssue, true, true) == true)
                            {
                                wrongPassword = true;
                            }
                            break;
                        case InstallStatus.None:
                            // Nothing can be installed, so the dialog only reports the issues and
                            // its result is ignored.
                            ShowPreInstallDialog(certificatesWithIssue, false, false);
                            break;
                    }
                }
            } while (wrongPassword);
            return certificatesToInstall;
        }

        /// <summary>
        /// The checks run in order, so a wrong password counts only when every certificate has an
        /// issue. With 3 certificates and 1 wrong password the result is Partial. With 2
        /// certificates that both fail, one on its password, it is WrongPassword. With all failing
        /// for other reasons it is None, and with no issues it is All.
        /// </summary>
        private static InstallStatus GetInstallStatus(IReadOnlyList<PreInstallCertificateViewModel> certificates, IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue)
        {
            if (certificatesWithIssue.Any())
            {
                if (certificates.Count != certificatesWithIssue.Count)
                {
                    return InstallStatus.Partial;
                }
                if (certificatesWithIssue.Any(c => c.PreInstallResult == CertificatePreInstallResult.WrongPassword))
                {
                    return InstallStatus.WrongPassword;
                }
                return InstallStatus.None;
            }
            return InstallStatus.All;
        }

        private IReadOnlyList<PreInstallCertificateViewModel> ShowPasswordDialog(
            IReadOnlyList<DeviceViewModel> validDevices, 
            IReadOnlyList<string> filePaths,
            CertificateTypeDto certificateType)
        {
            var parameters = new CertificatePasswordDialogParameters(validDevices, filePaths, certificateType);
            var viewModel = pwdProvider(parameters);

            var result = ViewService.ShowDialog<CertificatePasswordDialog>(Owner, viewModel);

            // A null dialog result is treated like cancel and gives an empty list.
            bool dialogResult = result == true;
            if (dialogResult)
            {
                return viewModel.PreInstallCertificates;
            }
            return new List<PreInstallCertificateViewModel>();
        }

        /// <summary>
        /// Both flags reach the pre-install dialog through its parameters. The callers pass
        /// false/true for Partial, true/true for WrongPassword and false/false for None.
        /// </summary>
        private bool? ShowPreInstallDialog(IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue, bool reenterPassword = false, bool canContinue = false)
        {
            var preInstallParameters = new PreInstallCSDialogParameters(certificatesWithIssue, reenterPassword, canContinue);
            var preInstallViewModel = preInstallProvider(preInstallParameters);
            return ViewService.ShowDialog<PreInstallCSDialog>(Owner, preInstallViewModel);
        }

        private void ShowInstallDialog(IReadOnlyList<PreInstallCertificateViewModel> certificatesWithoutIssue)
        {
            var viewModel = installProvider();
            viewModel.UpdateCertificates(certificatesWithoutIssue);
            ViewService.ShowDialog<InstallCSDialog>(Owner, viewModel);
        }

        private static string GetTitle(CertificateTypeDto certificateType)
        {
            switch (certificateType)
            {
                case CertificateTypeDto.Dot1XClient:
                    return ClientProperties.Resources.CertificateInstall_SelectFileDialog_Client;
                case CertificateTypeDto.Https:
                    return ClientProperties.Resources.CertificateInstall_SelectFileDialog_Server;
                case CertificateTypeDto.OnvifClientServer:
                    return ClientProperties.Resources.CertificateInstall_SelectFileDialog_ClientServer;
                default:
                    // Any certificate type other than the three listed ends in the exception built
                    // by Asserter.FailException.
                    throw Asserter.FailException("Invalid certificate type:{0}", certificateType);
            }
        }
    }
}
