/*
 * Starts an HTTPS enable or disable job for the selected devices that the base class reports as
 * valid and supporting HTTPS. Execute unboxes a bool parameter and hands the task to
 * CrashOnFaulted; ExecuteAsync is also public and can be awaited directly. Disabling sends the
 * devices to the remote job service with no passphrase. Enabling first goes through
 * ShowEnableHttpsWarningAsync. That method asks each involved server, under a progress dialog,
 * whether a certificate authority is set, and it warns the user when one is missing. Enabling then
 * picks a trusted server, resolves the passphrase through the helper and the missing-passphrase
 * service, and starts the job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Certificates;

namespace Client.Management.Certificates.Commands
{
    internal class HttpsEnableCommand : CertificateCommandBase
    {
        #region Fields

        /// <summary>
        /// Kept as a field so the do-not-show-again flag for the HTTPS warning can be read and
        /// written.
        /// </summary>
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Called once per enable run to create the dialog view model passed to the passphrase
        /// helper.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;
        private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
        private readonly IMissingPassphraseService missingPassphraseService;
        private readonly IServerInformationService serverInformationService;

        #endregion

        #region Constructors

        public HttpsEnableCommand(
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
            IServerInformationService serverInformationService)
            : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
            this.generalUserSettings = generalUserSettings;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.passProvider = passProvider;
            this.progressService = progressService;
            this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
            this.missingPassphraseService = missingPassphraseService;
            this.serverInformationService = serverInformationService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The parameter must be a boxed bool (true enables, false disables); anything else makes
        /// the cast throw.
        /// </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync((bool)parameter).CrashOnFaulted();
        }

        public async Task ExecuteAsync(bool isEnable)
        {
            ServerId serverId;

            if (isEnable)
            {
                IReadOnlyList<DeviceViewModel> devicesReadyToEnable = GetValidDevicesWithHttpsSupport();
                // Distinct owning servers, so devices on A, A and B give [A, B]; used to choose
                // the server and handed to the missing-passphrase service.
                var deviceServerIds = devicesReadyToEnable.Select(d => d.ServerId).Distinct().AsReadOnly();

                // With no eligible devices, nothing is shown and no job is started.
                if (!devicesReadyToEnable.Any())
                {
                    return;
                }

                // The warning is shown before the server lookup and the passphrase prompt, so
                // declining it ends the command with no prompts. For example, two devices pass
                // true and get the plural message.
                if (!await ShowEnableHttpsWarningAsync(devicesReadyToEnable.Count > 1, devicesReadyToEnable))
                {
                    return;
                }

                // Uses the first server whose connection is certified and trusted and that owns a
                // selected device. First throws if there is no such server.
                serverId = serverInformationService.GetAllConnectionStates()
                    .First(state => state.Value == ServerConnectionState.HttpsCertifiedTrusted && deviceServerIds.Contains(state.Key)).Key;

                // Only the chosen server is asked about the passphrase, even when the devices span
                // several servers.
                var passphraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, passProvider(), Owner);
                // Result types not listed here fall through, and no job is started.
                switch (passphraseResult.ResultType)
                {
                    // A canceled prompt or an expired certificate authority ends the command
                    // without a job.
                    case TryGetPassphraseResultType.Canceled:
                    case TryGetPassphraseResultType.CertificateAuthorityExpired:
                        return;
                    // A freshly typed passphrase must be accepted by the missing-passphrase
                    // service for all involved servers; false means no job.
                    case TryGetPassphraseResultType.UserAddedPassphrase:
                        var proceed = await missingPassphraseService.HandleMissingPassphraseAsync(
                            Owner,
                            deviceServerIds,
                            passphraseResult.Passphrase);

                        if (proceed)
                        {
                            await StartEnableJobAsync(devicesReadyToEnable, passphraseResult);
                        }
                        break;
                    // These outcomes start the job directly with the passphrase the result
                    // carries, if any.
                    case TryGetPassphraseResultType.AlreadyExists:
                    case TryGetPassphraseResultType.CertificateAuthorityMissing:
                    case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                        await StartEnableJobAsync(devicesReadyToEnable, passphraseResult);
                        break;
                }
            }
            else
            {
                // This list is named as for enabling but is used for disabling; no warning or
                // passphrase step applies here.
                IReadOnlyList<DeviceViewModel> devicesReadyToEnable = GetValidDevicesWithHttpsSupport();

                if (!devicesReadyToEnable.Any())
                {
                    return;
                }

                // The argument order differs from the Dot1X job: the flag comes before the
                // passphrase, here false and null.
                await CertificateManagementRemoteService.StartEnableHttpsJobAsync(Owner, devicesReadyToEnable, false, null);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns true when enabling may go on. A suppressed warning returns true without querying
        /// the servers. A null query result returns false. If every server has a certificate
        /// authority, it returns true with no dialog. Otherwise it returns the user's answer to the
        /// warning dialog.
        /// </summary>
        private async Task<bool> ShowEnableHttpsWarningAsync(bool isMultipleDeviceOperation, IReadOnlyList<DeviceViewModel> validDevices)
        {
            var doNotShowAgainList = generalUserSettings.DoNotShowAgainElements;
            if (doNotShowAgainList.IsDeviceHttpsEnableWarningSuppressed)
            {
                Log.Info("Enable HTTPS warning is suppressed");
                return true;
            }

            // Devices are reduced to distinct server ids, so devices on A, A and B lead to one
            // certificate authority query covering two servers.
            IReadOnlyList<ServerIdDto> serverIds = validDevices.Select(x => (ServerIdDto)x.DeviceId.ServerId).Distinct().ToList();
            // The same title is used for the progress dialog and for the warning dialog.
            var title = Resources.CameraManagement_HttpsEnable_Warning_Title;

            // The query runs inside the progress service, and any Exception is registered with its
            // own failure message.
            IReadOnlyList<bool> isCaSetList = await progressService.ShowProgressWithTelemetryAsync(
                Owner,
                async (progress, ct) =>
                {
                    progress.Title = title;
                    progress.Message = Resources.CameraManagement_HttpsEnable_Warning_Message_Progress;
                    progress.AddErrorMessage<Exception>(Resources.CameraManagement_HttpsEnable_Warning_Message_Progress_Failed);
                    return (await certificateAuthorityFacade.IsSetAsync(serverIds)).ToList();
                },
                UserInteractionTelemetryResources.GettingCaInformationFromServer);

            // A null result aborts enabling without showing the warning.
            if (isCaSetList == null)
            {
                return false;
            }

            // The check needs every server to report true; for example, [true, false] leads on to
            // the warning.
            if (isCaSetList.All(x => x))
            {
                return true;
            }

            // Regex.Unescape turns escape sequences in the resource text, such as \n, into real
            // characters.
            var message = isMultipleDeviceOperation
                ? Regex.Unescape(Resources.CameraManagement_HttpsEnable_Warning_Message)
                : Regex.Unescape(Resources.CameraManagement_HttpsEnable_Warning_Message_Single);

            // The getter and setter lambdas bind the dialog's checkbox to the stored suppression
            // flag. Once the flag is set, later runs return at the top of this method before any
            // server query.
            bool confirm = ShowDoNotShowThisAgainDialog(
                title,
                message,
                () => doNotShowAgainList.IsDeviceHttpsEnableWarningSuppressed,
                (isSuppressed) =>
                {
                    doNotShowAgainList.IsDeviceHttpsEnableWarningSuppressed = isSuppressed;
                });

            if (confirm)
            {
                // Logged only when the user goes ahead although at least one server has no
                // certificate authority.
                Log.Info("Activating HTTPS without a CA configured");
            }

            return confirm;
        }

        /// <summary>
        /// Both enable branches call this, passing true and then the passphrase.
        /// </summary>
        private async Task StartEnableJobAsync(
            IReadOnlyList<DeviceViewModel> devicesReadyToEnable,
            TryGetPassphraseResult passphraseResult)
        {
            await CertificateManagementRemoteService.StartEnableHttpsJobAsync(Owner, devicesReadyToEnable, true, passphraseResult.Passphrase);
        }

        #endregion Private Methods
    }
}
