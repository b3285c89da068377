/*
 * Stores one passphrase on several servers in a single facade call that runs under a progress
 * dialog, then checks the per-server results. If any server is missing a result, or any result is
 * something other than UserAddedPassphrase or AlreadyExisted, it builds a result view model from
 * the results and the requested IDs. It then shows a dialog that lists each server's outcome and
 * reports failure.
 */
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates.Private.UI;
using Client.Common.Telemetering;
using System.Threading.Tasks;
using WindowsClientApi.Services.Certificates;
using static Client.Properties.Resources;

namespace Client.Common.Certificates.Private
{
    internal class MissingPassphraseService : IMissingPassphraseService
    {
        private readonly ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly Func<SetPassphraseResultViewModelParameters, ISetPassphraseResultViewModel> setPassphraseResultProvider;

        public MissingPassphraseService(
            ICertificateAuthorityFacade certificateAuthorityFacade,
            IViewService viewService,
            IProgressService progressService,
            Func<SetPassphraseResultViewModelParameters, ISetPassphraseResultViewModel> setPassphraseResultProvider)
        {
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.viewService = viewService;
            this.progressService = progressService;
            this.setPassphraseResultProvider = setPassphraseResultProvider;
        }

        /// <summary>
        /// Handles scenario where certificates exist for a had a passphrase, but the passphrase dialog was cancelled.
        /// </summary>
        /// <param name="owner">The view model.</param>
        /// <param name="serverIds">The servers to set the passphrase on.</param>
        /// <param name="passphrase">The passphrase to set.</param>
        /// <returns>True if passphrase exists on all servers.</returns>
        public async Task<bool> HandleMissingPassphraseAsync(IViewModelBase owner, IReadOnlyCollection<Telvonex.ClientCommunication.Servers.ServerId> serverIds, string? passphrase)
        {
            // Assume that it already exists.
            var passphraseStored = true;
            // Each requested ServerId is wrapped in a ServerIdDto, and all servers are sent in one
            // SetPassphraseAsync call with the same passphrase.
            var results = await progressService.ShowProgressWithTelemetryAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = CertificateManagement_SavePassphraseProgress_Title;
                    model.Message = CertificateManagement_SavePassphraseProgress_Message;
                    model.EnableExceptionHandling = false;
                    return certificateAuthorityFacade.SetPassphraseAsync(
                        serverIds.Select(s => new WindowsClientApi.Common.ServerManagement.ServerIdDto(s)).AsReadOnly(),
                        new CertificateAuthorityPassphraseSetDto { Passphrase = passphrase! });
                },
                UserInteractionTelemetryResources.StorePassphraseErrorDialog).WhereCompleted();

            // If any of the results is not UserAddedPassphrase or AlreadyExisted, show dialog to the user.
            if (results.Count != serverIds.Count || results.Any(
                x => x.Result != WindowsClientApi.Services.Certificates.PassphraseResultDto.UserAddedPassphrase &&
                x.Result != WindowsClientApi.Services.Certificates.PassphraseResultDto.AlreadyExisted))
            {
                // The count check catches servers that returned no result. For example, 3
                // requested IDs and 2 results, both AlreadyExisted, still show the dialog and
                // return false.
                var setPassphraseResultViewModelParameters = new SetPassphraseResultViewModelParameters(
                    results,
                    serverIds);
                var setPassphraseResultViewModel = setPassphraseResultProvider(setPassphraseResultViewModelParameters);
                // The dialog's result is ignored; once it has been shown the method reports false
                // whatever the user does.
                viewService.ShowDialog<SetPassphraseResultDialog>(owner, setPassphraseResultViewModel);
                passphraseStored = false;
            }

            // Stays true only when the results cover every requested server and none of them
            // failed.
            return passphraseStored;
        }
    }
}
