/*
 * Lets the user edit the stored account for one server through a dialog and saves the entered
 * credentials without checking them against the web service. EditAsync opens the dialog, rejects a
 * cancelled or incomplete entry, and hands the pair to SetAsync, which stores it inside a progress
 * display with telemetry.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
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
    internal class TelvonexIdentityService : ITelvonexIdentityService
    {
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IProgressService progressService;
        private readonly IMyTelvonexAccountDialogService myTelvonexAccountDialogService;

        public TelvonexIdentityService(
            IMyTelvonexFacade myTelvonexFacade,
            IProgressService progressService,
            IMyTelvonexAccountDialogService myTelvonexAccountDialogService)
        {
            this.myTelvonexFacade = myTelvonexFacade;
            this.progressService = progressService;
            this.myTelvonexAccountDialogService = myTelvonexAccountDialogService;
        }

        #region Implementation of ITelvonexIdentityService

        public async Task<bool> EditAsync(IViewModelBase owner, ServerId serverId)
        {
            owner.RequiresNotNull();

            var account = await myTelvonexAccountDialogService.OpenServerMyTelvonexAccountDialogAsync(owner, serverId);
            // A null result means the dialog was closed without confirming; nothing is stored.
            if (account == null)
                return false;

            // A blank or whitespace-only name or password is treated like a cancel: false is
            // returned, no account is removed and no warning is shown.
            if (string.IsNullOrWhiteSpace(account.UserName) ||
                string.IsNullOrWhiteSpace(account.Password))
                return false;

            return await SetAsync(owner, serverId, account.UserName, account.Password);
        }

        #endregion

        private Task<bool> SetAsync(IViewModelBase owner, ServerId serverId, string userName, string password)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.MyTelvonex_Title;
                    model.Message = Resources.MyTelvonex_Set;
                    // Any exception from the store call is reported by the progress display with
                    // this failure message.
                    model.AddErrorMessage<Exception>(Resources.MyTelvonex_Failed_Set);

                    await myTelvonexFacade.SetMyTelvonexAccountAsync(new MyTelvonexAccountDto(serverId, userName, password), ct);
                    // True is returned once the store call has completed.
                    return true;
                },
                UserInteractionTelemetryResources.UpdatingMyTelvonexAccount);
        }
    }
}
