/*
 * Enables or disables 802.1X on the selected devices, with the direction given by a bool command
 * parameter. Enabling collects devices through the base-class filter and resolves a
 * certificate-authority passphrase against a connected server that owns one of them. Depending on
 * the passphrase outcome, it may let the missing-passphrase service act first, and then starts the
 * remote enable job with that passphrase. Disabling skips the passphrase step and starts the same
 * remote job with a null passphrase and a false flag.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Common.Certificates;
using Client.Common.UI.Dialogs;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;

namespace Client.Management.Certificates.Commands
{
    internal class Dot1XEnableOrDisableCommand : CertificateCommandBase
    {
        /// <summary>
        /// Invoked on every enable so that each passphrase prompt gets a fresh dialog model.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;
        private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
        private readonly IMissingPassphraseService missingPassphraseService;
        private readonly IServerInformationService serverInformationService;

        public Dot1XEnableOrDisableCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<PasswordDialogViewModel> passProvider,
            ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
            IMissingPassphraseService missingPassphraseService,
            IServerInformationService serverInformationService) :
            base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
            this.passProvider = passProvider;
            this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
            this.missingPassphraseService = missingPassphraseService;
            this.serverInformationService = serverInformationService;
        }
        
        /// <summary>
        /// The parameter must be a boxed bool, otherwise the cast throws. The async work is not
        /// awaited here; its task is handed to CrashOnFaulted because Execute returns void.
        /// </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync((bool)parameter).CrashOnFaulted();
        }

        private async Task ExecuteAsync(bool isEnable)
        {
            if (isEnable)
            {
                var devicesReadyToEnable = GetValidDevicesWithDot1XSupport();
                // The distinct server ids are used twice: to pick the server for the passphrase
                // check and to tell the missing-passphrase service which servers are involved.
                var deviceServerIds = devicesReadyToEnable.Select(d => d.ServerId).Distinct().AsReadOnly();

                // An empty list also covers the case where the user declined the invalid-device or
                // maintenance dialog inside the base class.
                if (!devicesReadyToEnable.Any())
                {
                    return;
                }

                // The passphrase is checked against the first connected server that owns a selected
                // device. First throws if none is connected.
                var serverId = serverInformationService.GetAllConnectionStates().First(state => state.Value == ServerConnectionState.Connected && deviceServerIds.Contains(state.Key)).Key;
                var passphraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, passProvider.Invoke(), Owner);

                // Canceled and CertificateAuthorityExpired end the command without starting a job.
                // Result types not listed here also fall through without starting anything.
                switch (passphraseResult.ResultType)
                {
                    case TryGetPassphraseResultType.Canceled:
                    case TryGetPassphraseResultType.CertificateAuthorityExpired:
                        return;
                    // A newly entered passphrase is first handed to the missing-passphrase service
                    // for all involved servers, and the job starts only if that service returns
                    // true.
                    case TryGetPassphraseResultType.UserAddedPassphrase:
                    {
                        if (await missingPassphraseService.HandleMissingPassphraseAsync(Owner, deviceServerIds, passphraseResult.Passphrase!))
                        {
                            await StartEnableJobAsync(devicesReadyToEnable, passphraseResult);
                        }

                        break;
                    }
                    // These outcomes start the job directly, passing along whatever Passphrase the
                    // result carries.
                    case TryGetPassphraseResultType.AlreadyExists:
                    case TryGetPassphraseResultType.CertificateAuthorityMissing:
                    case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                    {
                        await StartEnableJobAsync(devicesReadyToEnable, passphraseResult);

                        break;
                    }
                }
            }
            else
            {
                var devicesReadyToDisable = GetValidDevicesWithDot1XSupport();

                if (!devicesReadyToDisable.Any())
                {
                    return;
                }

                // Disabling reuses the enable-job entry point with no passphrase and false as the
                // enable flag.
                await CertificateManagementRemoteService.StartEnableDot1XJobAsync(Owner, devicesReadyToDisable, null, false);
            }
        }

        /// <summary>
        /// Always passes true as the enable flag, together with the passphrase from the resolved
        /// result.
        /// </summary>
        private async Task StartEnableJobAsync(
            System.Collections.Generic.IReadOnlyList<DeviceViewModel> devicesReadyToEnable,
            TryGetPassphraseResult passphraseResult)
        {
            await CertificateManagementRemoteService.StartEnableDot1XJobAsync(Owner, devicesReadyToEnable, passphraseResult.Passphrase, true);
        }
    }
}
