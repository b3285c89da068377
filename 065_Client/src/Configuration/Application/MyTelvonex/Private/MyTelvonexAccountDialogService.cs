/*
 * Opens the account dialogs for a server. OpenWebSignInDialog shows the sign-in view and reports
 * whether it closed with true. OpenServerMyTelvonexAccountDialogAsync first runs a progress
 * operation that asks whether remote access is enabled and, if it is not, loads the stored
 * account. It records the outcome in local flags, so that a dialog opens only after the progress
 * view has finished. The result is then either an informational message, or the account dialog
 * prefilled with the stored account. The method returns the confirmed credentials, or null when
 * the dialog was cancelled, the account was cleared, or only the message was shown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.LogOn;
using Client.Application.LogOn.Private.WebSignIn;
using Client.Properties;
using Client.Common.Telemetering;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.RemoteAccess;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class MyTelvonexAccountDialogService : IMyTelvonexAccountDialogService
    {
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly Func<ServerId, MyTelvonexAccountDialogViewModel> viewModelProvider;
        private readonly Func<ISignInViewModel> signInViewModelProvider;

        public MyTelvonexAccountDialogService(IRemoteAccessFacade remoteAccessFacade,
                                          IMyTelvonexFacade myTelvonexFacade,
                                          IViewService viewService,
                                          IProgressService progressService,
                                          Func<ServerId, MyTelvonexAccountDialogViewModel> viewModelProvider,
                                          Func<ISignInViewModel> signInViewModelProvider)
        {
            this.remoteAccessFacade = remoteAccessFacade;
            this.myTelvonexFacade = myTelvonexFacade;
            this.viewService = viewService;
            this.progressService = progressService;
            this.viewModelProvider = viewModelProvider;
            this.signInViewModelProvider = signInViewModelProvider;
        }

        public bool OpenWebSignInDialog(IViewModelBase owner)
        {
            var signInViewModel = this.signInViewModelProvider();

            // ShowDialog returns a nullable bool; comparing with true turns both false and null
            // into false.
            return this.viewService.ShowDialog<SignInView>(owner, signInViewModel) == true;
        }
        
        public async Task<MyTelvonexCredentials> OpenServerMyTelvonexAccountDialogAsync(IViewModelBase owner, ServerId serverId)
        {
            // Stays null unless the user confirms the dialog with a non-blank user name or
            // password.
            MyTelvonexCredentials myTelvonexCredentials = null;

            // Both flags start false; if the progress operation returns without reaching either
            // branch, no dialog opens and null is returned.
            bool showInformationDialog = false;
            bool showMyTelvonexAccountDialog = false;
            WindowsClientApi.Common.MyTelvonex.Dtos.MyTelvonexAccountDto myTelvonexAccountDto = null;
            await this.progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.MyTelvonex_Title;
                model.Message = Resources.MyTelvonex_Set;

                bool isRemoteAccessEnabled = await this.remoteAccessFacade.IsRemoteAccessEnabledAsync(serverId, ct);
                if (isRemoteAccessEnabled)
                {
                    showInformationDialog = true;
                }
                else
                {
                    // The account DTO may come back null; that case is handled when the view model
                    // is filled below.
                    myTelvonexAccountDto = await this.myTelvonexFacade.GetMyTelvonexAccountAsync(serverId, ct);
                    showMyTelvonexAccountDialog = true;
                }
            }, UserInteractionTelemetryResources.UpdatingMyTelvonexAccount);

            if (showInformationDialog)
            {
                this.viewService.ShowMessageBoxWithTelemetry(owner,
                                                             Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit,
                                                             Resources.MyTelvonex_Title,
                                                             MessageBoxButton.OK,
                                                             MessageBoxImage.Asterisk,
                                                             UserInteractionTelemetryResources.DisableRemoteAccessBeforeChangingAccount);
            }
            else if (showMyTelvonexAccountDialog)
            {
                var viewModel = this.viewModelProvider(serverId);
                // A null DTO gives empty fields, so the dialog opens blank when no account is
                // stored.
                viewModel.UserName = myTelvonexAccountDto == null ? string.Empty : myTelvonexAccountDto.UserName;
                viewModel.Password = myTelvonexAccountDto == null ? string.Empty : myTelvonexAccountDto.Password;

                var userInput = this.viewService.ShowDialog<MyTelvonexAccountDialog>(owner, viewModel);

                if (userInput == true)
                {
                    // Both fields blank after OK means the user cleared the account. The removal
                    // uses CancellationToken.None because the progress token belongs to an
                    // operation that has already ended. The method then returns null, which is the
                    // same result as a cancel.
                    if (string.IsNullOrWhiteSpace(viewModel.UserName) && string.IsNullOrWhiteSpace(viewModel.Password))
                    {
                        // MyTelvonex account got removed
                        await this.myTelvonexFacade
                                  .RemoveMyTelvonexAccountAsync(serverId, CancellationToken.None);
                        return null;
                    }

                    // If only one field is blank, credentials are still built from both values as
                    // entered.
                    myTelvonexCredentials = new MyTelvonexCredentials(viewModel.UserName, viewModel.Password);
                }
            }

            return myTelvonexCredentials;
        }
    }
}
