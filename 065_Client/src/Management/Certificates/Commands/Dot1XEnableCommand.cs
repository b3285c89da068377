/*
 * Starts a Dot1X enable or disable job for the selected devices that the base class reports as
 * valid and supporting Dot1X. Execute unboxes a bool parameter and hands the resulting task to
 * CrashOnFaulted without awaiting it. Disabling sends the devices straight to the remote job
 * service with no passphrase. Enabling first picks a trusted server that owns one of the devices
 * and asks the passphrase helper about a certificate authority passphrase. Depending on the result
 * it then stops, sends a newly entered passphrase through the missing-passphrase service, or
 * starts the enable job.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Client.Application.Settings;
using Client.Common.Certificates;
using Client.Common.UI.Dialogs;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using CA.Core.FeatureToggling;
using Telvonex.UI.Mvvm;
using System.Linq;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Management.Certificates.Commands
{
    internal class Dot1XEnableCommand : CertificateCommandBase
    {
        #region Fields

        /// <summary>
        /// Called once per enable run to create the dialog view model that the passphrase helper
        /// may show.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;
        private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
        private readonly IMissingPassphraseService missingPassphraseService;
        private readonly IServerInformationService serverInformationService;

        #endregion

        #region Constructors

        public Dot1XEnableCommand(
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
            IServerInformationService serverInformationService)
            : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
            this.passProvider = passProvider;
            this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
            this.missingPassphraseService = missingPassphraseService;
            this.serverInformationService = serverInformationService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The parameter must be a boxed bool, where true enables and false disables; null or any
        /// other type makes the cast throw before any work starts.
        /// </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync((bool)parameter).CrashOnFaulted();
        }

        #endregion

        #region Private Methods

        private async Task ExecuteAsync(bool isEnable)
        {
            ServerId serverId;

            if (isEnable)
            {
                var devicesReadyToEnable = GetValidDevicesWithDot1XSupport();
                // This holds the distinct owning servers, so devices on servers A, A and B give
                // [A, B]. It is used both to choose the server and as the server list for the
                // missing-passphrase handler.
                var deviceServerIds = devicesReadyToEnable.Select(d => d.ServerId).Distinct().AsReadOnly();

                // With no eligible devices, nothing is shown and no job is started.
                if (!devicesReadyToEnable.Any())
                {
                    return;
                }

                // Uses the first server whose connection is certified and trusted and that owns a
                // selected device. First throws if there is no such server.
                serverId = serverInformationService.GetAllConnectionStates()
                   .First(state => state.Value == ServerConnectionState.HttpsCertifiedTrusted && deviceServerIds.Contains(state.Key)).Key;

                // The passphrase check covers only the one chosen server, even when the devices
                // span several servers.
                var passphraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, passProvider(), Owner);
                // Any result type not listed here falls through, and no job is started.
                switch (passphraseResult.ResultType)
                {
                    // A canceled prompt or an expired certificate authority ends the command
                    // without any job.
                    case TryGetPassphraseResultType.Canceled:
                    case TryGetPassphraseResultType.CertificateAuthorityExpired:
                        return;
                    // A passphrase the user has just typed must first be accepted by the
                    // missing-passphrase service for all involved servers; if that returns false,
                    // nothing is started.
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
                    // These outcomes start the job directly with whatever passphrase the result
                    // carries.
                    case TryGetPassphraseResultType.AlreadyExists:
                    case TryGetPassphraseResultType.CertificateAuthorityMissing:
                    case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                        await StartEnableJobAsync(devicesReadyToEnable, passphraseResult);
                        break;
                }
            }
            else
            {
                // Disabling skips server selection and the passphrase prompt entirely.
                var devicesReadyToDisable = GetValidDevicesWithDot1XSupport();

                if (!devicesReadyToDisable.Any())
                {
                    return;
                }

                // A null passphrase together with false selects the disable variant of the same
                // remote job.
                await CertificateManagementRemoteService.StartEnableDot1XJobAsync(Owner, devicesReadyToDisable, null, false);
            }
        }

        /// <summary>
        /// Both enable branches call this, so they pass the passphrase and the true flag the same
        /// way.
        /// </summary>
        private async Task StartEnableJobAsync(
            IReadOnlyList<DeviceViewModel> devicesReadyToEnable,
            TryGetPassphraseResult passphraseResult)
        {
            await CertificateManagementRemoteService.StartEnableDot1XJobAsync(Owner, devicesReadyToEnable, passphraseResult.Passphrase, true);
        }

        #endregion
    }
}
