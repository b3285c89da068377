/*
 * Checks account credentials for a server against the verifier behind a progress display,
 * optionally stores them, and turns the outcome into a log entry and, for failures, a warning box.
 * ValidateAndSetAsync also handles cleared and incomplete input before calling the verifier, while
 * ValidateAsync only checks. Both capture the outcome in a local variable set inside the progress
 * lambda and report it only after the progress call has returned, so ShowWarning runs once per
 * call and the method returns true only for Ok.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;

#endregion

namespace Client.Configuration.Application.MyTelvonex.Private
{
    internal class TelvonexIdentityVerifierService : ITelvonexIdentityVerifierService
    {
        private readonly IMyTelvonexAccountVerifier myTelvonexAccountVerifier;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IMyTelvonexFacade myTelvonexFacade;

        public TelvonexIdentityVerifierService(
            IMyTelvonexAccountVerifier myTelvonexAccountVerifier,
            IProgressService progressService,
            IViewService viewService,
            IMyTelvonexFacade myTelvonexFacade)
        {
            this.myTelvonexAccountVerifier = myTelvonexAccountVerifier;
            this.progressService = progressService;
            this.viewService = viewService;
            this.myTelvonexFacade = myTelvonexFacade;
        }

        #region Implementation of ITelvonexIdentityVerifierService
        
        public async Task<bool> ValidateAndSetAsync(IViewModelBase viewModel, ServerId serverId, string userName, string password)
        {
            viewModel.RequiresNotNull();

            // Starts as Canceled so that, if the lambda never assigns a result, ShowWarning only
            // logs and the method returns false.
            MyTelvonexAccountResult result = MyTelvonexAccountResult.Canceled;
            await progressService.ShowProgressWithTelemetryAsync(
                viewModel,
                async (model, ct) =>
                {
                    model.Title = Resources.MyTelvonex_Title;
                    model.Message = Resources.MyTelvonex_Set;

                    // Both fields blank means the user cleared the account: it is removed and the
                    // call counts as successful.
                    if (string.IsNullOrWhiteSpace(userName) &&
                        string.IsNullOrWhiteSpace(password))
                    {
                        await myTelvonexFacade.RemoveMyTelvonexAccountAsync(serverId, ct);
                        result = MyTelvonexAccountResult.Ok;
                        return;
                    }

                    // Exactly one field blank, e.g. user name admin with password made of spaces,
                    // yields InvalidCredentials without contacting the verifier, so a warning is
                    // shown and false returned.
                    if (string.IsNullOrWhiteSpace(userName) ||
                        string.IsNullOrWhiteSpace(password))
                    {
                        result = MyTelvonexAccountResult.InvalidCredentials;
                        return;
                    }
                    
                    result = await myTelvonexAccountVerifier.CheckTelvonexIdentityAsync(serverId, userName, password, ct);
                    // Only a verified pair is stored; any other outcome leaves the saved account
                    // unchanged.
                    if (result == MyTelvonexAccountResult.Ok)
                    {
                        await myTelvonexFacade.SetMyTelvonexAccountAsync(new MyTelvonexAccountDto(serverId, userName, password), ct);
                    }
                },
                UserInteractionTelemetryResources.UpdatingMyTelvonexAccount);

            // Reported after the progress call returns; for Ok and Canceled this only logs.
            ShowWarning(viewModel, result);
            return result == MyTelvonexAccountResult.Ok;
        }

        /// <summary>
        /// Checks credentials without saving them; the caller decides what to do with the true or
        /// false answer.
        /// </summary>
        public async Task<bool> ValidateAsync(IViewModelBase viewModel, ServerId serverId, string userName, string password)
        {
            viewModel.RequiresNotNull();

            MyTelvonexAccountResult result = MyTelvonexAccountResult.Canceled;
            await progressService.ShowProgressWithTelemetryAsync(
                viewModel,
                async (model, ct) =>
                {
                    model.Title = Resources.MyTelvonex_Title;
                    model.Message = Resources.MyTelvonex_Set;
                    // No blank checks here and nothing is stored: the inputs go to the verifier as
                    // given and only its verdict is reported.
                    result = await myTelvonexAccountVerifier.CheckTelvonexIdentityAsync(serverId, userName, password, ct);
                },
                UserInteractionTelemetryResources.UpdatingMyTelvonexAccount);

            ShowWarning(viewModel, result);
            return result == MyTelvonexAccountResult.Ok;
        }

        #endregion

        /// <summary>
        /// Maps each result to a debug log line; the four failure results also raise a warning box
        /// whose text and telemetry name match the cause, while Ok and Canceled show nothing to the
        /// user.
        /// </summary>
        private void ShowWarning(IViewModelBase viewModel, MyTelvonexAccountResult myTelvonexAccountResult)
        {
            switch (myTelvonexAccountResult)
            {
                case MyTelvonexAccountResult.Canceled:
                    Log.Debug("Canceled");
                    break;

                case MyTelvonexAccountResult.Ok:
                    Log.Debug("Successful");
                    break;

                case MyTelvonexAccountResult.InvalidCredentials:
                    Log.Debug("Invalid credentials");
                    ShowWarningMessage(
                        viewModel,
                        Resources.MyTelvonex_InvalidCredentials,
                        UserInteractionTelemetryResources.InvalidCredentials);
                    break;

                case MyTelvonexAccountResult.NoContact:
                    Log.Debug("No contact");
                    ShowWarningMessage(
                        viewModel,
                        Resources.MyTelvonex_NoContact,
                        UserInteractionTelemetryResources.NoContactWithMyTelvonexWebServiceToVerifyCredentials);
                    break;

                case MyTelvonexAccountResult.Failed:
                    Log.Debug("Failed");
                    ShowWarningMessage(
                        viewModel,
                        Resources.MyTelvonex_Failed,
                        UserInteractionTelemetryResources.FailedToVerifyUsernameAndPassword);
                    break;

                case MyTelvonexAccountResult.RemoteAccessEnabled:
                    Log.Debug("Remote Access is enabled");
                    ShowWarningMessage(
                        viewModel,
                        Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit,
                        UserInteractionTelemetryResources.DisableRemoteAccessBeforeChangingAccount);
                    break;

                // A result with no case is treated as a programming error and throws rather than
                // being ignored.
                default:
                    throw Asserter.FailException(
                        "Unknown result: {0}",
                        myTelvonexAccountResult);
            }
        }

        /// <summary>
        /// Shows an OK-only warning box titled with the account title and records it under the
        /// given telemetry name.
        /// </summary>
        private void ShowWarningMessage(IViewModelBase viewModel, string message, string telemetryName)
            => viewService.ShowMessageBoxWithTelemetry(
                viewModel,
                message,
                Resources.MyTelvonex_Title,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Warning,
                telemetryName);
    }
}
