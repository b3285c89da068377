/*
 * Enables or disables HTTPS on the selected devices, with the direction given by a bool command
 * parameter. Enabling first filters devices through the base class. Unless the user has suppressed
 * it, it then checks under a progress dialog whether every involved server has a certificate
 * authority configured, and shows a do-not-show-again warning when any server lacks one. It then
 * resolves a passphrase like the 802.1X command does, but the passphrase only feeds the
 * missing-passphrase service and is never given to the HTTPS job. Disabling goes straight to the
 * remote job with false as the enable flag.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Common.Certificates;
using Client.Common.UI.Dialogs;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Certificates;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

namespace Client.Management.Certificates.Commands
{
    internal class HttpsEnableOrDisableCommand : CertificateCommandBase
    {
        private readonly Func<PasswordDialogViewModel> passProvider;
        /// <summary>
        /// Kept here because the warning reads and writes the do-not-show-again flag stored in
        /// these settings.
        /// </summary>
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IProgressService progressService;
        private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
        private readonly IMissingPassphraseService missingPassphraseService;
        private readonly IServerInformationService serverInformationService;

        public HttpsEnableOrDisableCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            ICertificateAuthorityFacade certificateAuthorityFacade,
            Func<PasswordDialogViewModel> passProvider,
            IProgressService progressService,
            ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
            IMissingPassphraseService missingPassphraseService,
            IServerInformationService serverInformationService) :
            base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
            this.generalUserSettings = generalUserSettings;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.passProvider = passProvider;
            this.progressService = progressService;
            this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
            this.missingPassphraseService = missingPassphraseService;
            this.serverInformationService = serverInformationService;
        }
        
        /// <summary>
        /// The parameter must be a boxed bool. The task is not awaited but handed to CrashOnFaulted
        /// because Execute returns void.
        /// </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync((bool)parameter).CrashOnFaulted();
        }

        /// <summary>
        /// Public, so a caller holding the concrete command can await the whole enable or disable
        /// flow.
        /// </summary>
        public async Task ExecuteAsync(bool isEnable)
        {
            if (isEnable)
            {
                var devicesReadyToEnable = GetValidDevicesWithHttpsSupport();
                var deviceServerIds = devicesReadyToEnable.Select(d => d.ServerId).Distinct().AsReadOnly();

                if (!devicesReadyToEnable.Any())
                {
                    return;
                }

                // The CA warning comes before the passphrase prompt, so declining it or a failed
                // CA check ends the command before any passphrase is asked for. More than one
                // device selects the plural message.
                if (!await ShowEnableHttpsWarningAsync(devicesReadyToEnable.Count > 1, devicesReadyToEnable))
                {
                    return;
                }

                // Uses the first connected server that owns a selected device. First throws if none is connected.
                var serverId = serverInformationService.GetAllConnectionStates().First(state => state.Value == ServerConnectionState.Connected && deviceServerIds.Contains(state.Key)).Key;
                var passphraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, passProvider.Invoke(), Owner);

                // Canceled and CertificateAuthorityExpired stop here. Any unlisted result type
                // also starts no job.
                switch (passphraseResult.ResultType)
                {
                    case TryGetPassphraseResultType.Canceled:
                    case TryGetPassphraseResultType.CertificateAuthorityExpired:
                        return;
                    case TryGetPassphraseResultType.UserAddedPassphrase:
                    {
                        // The entered passphrase is only used to let the missing-passphrase
                        // service act for the involved servers. A true result lets the HTTPS job
                        // start.
                        if (await missingPassphraseService.HandleMissingPassphraseAsync(Owner, deviceServerIds, passphraseResult.Passphrase!))
                        {
                            await StartEnableOrDisableJobAsync(devicesReadyToEnable);
                        }
                        break;
                    }
                    case TryGetPassphraseResultType.AlreadyExists:
                    case TryGetPassphraseResultType.CertificateAuthorityMissing:
                    case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                    {
                        await StartEnableOrDisableJobAsync(devicesReadyToEnable);
                        break;
                    }
                }
            }
            else
            {
                var devicesReadyToDisable = GetValidDevicesWithHttpsSupport();

                if (!devicesReadyToDisable.Any())
                {
                    return;
                }

                // False tells the shared HTTPS job to disable rather than enable.
                await CertificateManagementRemoteService.StartEnableOrDisableHttpsJobAsync(Owner, devicesReadyToDisable, false);
            }
        }

        /// <summary>
        /// Returns true when enabling should continue. It continues when the warning is suppressed,
        /// when every server reports a CA, or when the user accepts the dialog, and it returns
        /// false when the CA check yields null or the user declines.
        /// </summary>
        private async Task<bool> ShowEnableHttpsWarningAsync(bool isMultipleDeviceOperation, System.Collections.Generic.IReadOnlyList<DeviceViewModel> validDevices)
        {
            var generalSettings = generalUserSettings.DoNotShowAgainElements;

            // A suppressed warning skips the server query entirely, so no progress dialog appears.
            if (generalSettings.IsDeviceHttpsEnableWarningSuppressed)
            {
                Log.Info("Enable HTTPS warning is suppressed");
                return true;
            }
            // Each device's server id is converted to ServerIdDto and deduplicated, so each server
            // is queried once.
            System.Collections.Generic.IReadOnlyList<ServerIdDto> serverIds = validDevices
                                                                              .Select(x => (ServerIdDto)x.DeviceId.ServerId)
                                                                              .Distinct()
                                                                              .ToList();
            var progressTitle = Resources.CameraManagement_HttpsEnable_Warning_Title;
            // The CA lookup runs inside a progress dialog whose title matches the later warning.
            // Any exception is shown with the failed-check message registered on the progress
            // object.
            var areCasConfigured = await progressService.ShowProgressWithTelemetryAsync(
                Owner,
                async (progress, ct) =>
                {
                    progress.Title = progressTitle;
                    progress.Message = Resources.CameraManagement_HttpsEnable_Warning_Message_Progress;
                    progress.AddErrorMessage<Exception>(Resources.CameraManagement_HttpsEnable_Warning_Message_Progress_Failed);

                    return await certificateAuthorityFacade.IsSetAsync(serverIds);
                },
                UserInteractionTelemetryResources.GettingCaInformationFromServer
            );

            // A null result from the progress service stops the enable, so no warning and no job
            // follow.
            if (areCasConfigured == null)
            {
                return false;
            }

            // Every queried server must report true. For example, results [true, false] from two
            // servers lead on to the warning dialog.
            if (areCasConfigured.All(x => x))
            {
                return true;
            }

            // Regex.Unescape turns escape sequences stored in the resource text, such as \n, into
            // real characters before display.
            var message = isMultipleDeviceOperation
                ? System.Text.RegularExpressions.Regex.Unescape(Resources.CameraManagement_HttpsEnable_Warning_Message)
                : System.Text.RegularExpressions.Regex.Unescape(Resources.CameraManagement_HttpsEnable_Warning_Message_Single);

            // The getter and setter lambdas let the dialog show and persist the suppression flag,
            // so ticking do-not-show-again skips the CA check on later runs.
            bool result = ShowDoNotShowThisAgainDialog(
                progressTitle,
                message,
                () => generalSettings.IsDeviceHttpsEnableWarningSuppressed,
                isSuppressed => generalSettings.IsDeviceHttpsEnableWarningSuppressed = isSuppressed);

            if (result)
            {
                Log.Info("Activating HTTPS without a CA configured");
            }

            return result;
        }

        private async Task StartEnableOrDisableJobAsync(System.Collections.Generic.IReadOnlyList<DeviceViewModel> devicesReadyToEnable)
        {
            // Passes true to start the HTTPS enable job for the devices that passed every earlier
            // step.
            await CertificateManagementRemoteService.StartEnableOrDisableHttpsJobAsync(
                Owner, devicesReadyToEnable, true);
        }
    }
}
