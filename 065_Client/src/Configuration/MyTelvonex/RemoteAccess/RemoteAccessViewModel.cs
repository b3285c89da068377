/*
 * Drives the remote access page for the chosen server: it loads whether remote access is on and
 * whether an account exists, and lets the user turn remote access on or off. ChangeServer and
 * OnLoaded first work out CanEditRemoteAccess from the server information and then run Update,
 * which cancels any pending load and starts UpdateAsync; OnUnloaded cancels that load. Enable and
 * disable each run in a progress dialog and turn non-success results into a warning box through
 * TryGetErrorMessage. They then either set IsRemoteAccessEnabled directly or reload from the
 * server. UpdateMyTelvonexAccount lets the account page report saves and removals.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.RemoteAccess;
    using WindowsClientApi.Common.RemoteAccess.Dtos;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

    internal class RemoteAccessViewModel : ViewModelBase
    {
        /// <summary>
        /// Terms page opened by ShowTermsOfUse through Process.Start.
        /// </summary>
        private const string TermsOfUse = "https://www.vendor.example/subscriptions/camera-station/#/terms/secure-remote-access";

        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly WindowsClientApi.Common.MyTelvonex.IMyTelvonexFacade myTelvonexFacade;

        /// <summary>
        /// Stays ServerId.Empty until ChangeServer; Update and UpdateCanEditRemoteAccess do nothing
        /// while it is empty.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        /// <summary>
        /// Token source of the pending load; each Update replaces it, and it is cancelled on
        /// unload.
        /// </summary>
        private CancellationTokenSource updateCts;

        public RemoteAccessViewModel(
            IProgressService progressService,
            IViewService viewService,
            IServerInformationService serverInformationService,
            IRemoteAccessFacade remoteAccessFacade,
            WindowsClientApi.Common.MyTelvonex.IMyTelvonexFacade myTelvonexFacade)
        {
            this.progressService = progressService;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.remoteAccessFacade = remoteAccessFacade;
            this.myTelvonexFacade = myTelvonexFacade;

            ShowTermsOfUseCommand = new RelayCommand(ShowTermsOfUse);
            EnableRemoteAccessCommand = new RelayCommandAsync(EnableRemoteAccessAsync);
            DisableRemoteAccessCommand = new RelayCommandAsync(DisableRemoteAccessAsync);
        }

        public static string Title
        {
            get { return Properties.Resources.SecureRemoteAccess; }
        }

        public ICommand ShowTermsOfUseCommand { get; }

        public ICommand EnableRemoteAccessCommand { get; }

        public ICommand DisableRemoteAccessCommand { get; }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Set from the server by UpdateAsync, and directly after a successful enable or disable.
        /// </summary>
        public bool IsRemoteAccessEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// True when an account was read or remote access is already on; UpdateMyTelvonexAccount
        /// also sets it when an account is saved or removed.
        /// </summary>
        public bool IsMyTelvonexAccountExisting
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// False for servers reported as remote access servers or with no server information; see
        /// UpdateCanEditRemoteAccess.
        /// </summary>
        public bool CanEditRemoteAccess
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public static object[] GetFilterableObjects()
        {
            return new object[] { Title };
        }

        public static bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Edit permission is worked out before the load and does not depend on it, so it is
            // current even if the load fails.
            UpdateCanEditRemoteAccess();
            Update();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }
        }

        public void ChangeServer(ServerId id)
        {
            // Re-selecting the same server neither reloads nor recomputes edit permission.
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            UpdateCanEditRemoteAccess();
            Update();
        }

        public void UpdateMyTelvonexAccount(WindowsClientApi.Common.MyTelvonex.Dtos.MyTelvonexAccountDto dto)
        {
            // A null account means it was removed, as when the account page clears both fields;
            // any other value means one now exists.
            IsMyTelvonexAccountExisting = dto != null;
        }

        private void UpdateCanEditRemoteAccess()
        {
            // With no server chosen, CanEditRemoteAccess keeps its previous value.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            var serverInformation = serverInformationService.TryGetServerInformation(serverId);
            if (serverInformation == null)
            {
                // Servers without known information are not editable.
                CanEditRemoteAccess = false;
                return;
            }

            // Editing is allowed only for servers whose IsRemoteAccessServer is false.
            CanEditRemoteAccess = serverInformation.IsRemoteAccessServer == false;
        }

        private async Task EnableRemoteAccessAsync()
        {
            // The dialog body returns whether the server answered Success; warnings are shown from
            // inside it so the progress dialog can be hidden first, and any thrown exception gets
            // the enable-failed text.
            var task = progressService.ShowProgressAsync<bool>(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Client.Properties.Resources.RemoteAccessDialog_EnableProgress;
                model.AddErrorMessage<Exception>(Client.Properties.Resources.RemoteAccessDialog_EnableFailed);

                var result = await remoteAccessFacade.EnableRemoteAccessAsync(serverId, ct);
                // TryGetErrorMessage reads the current IsRemoteAccessEnabled; before an enable it
                // is false, so a plain Fail yields the enable-failed text.
                if (TryGetErrorMessage(result, out string message))
                {
                    ShowWarningMessage(message, model);
                }

                return result == RemoteAccessResultDto.Success;
            });

            task.FailOnFaulted();

            var success = await task;
            // On success the flag is set locally without asking the server again; any other
            // outcome runs Update to reload both flags from the server.
            if (success)
            {
                IsRemoteAccessEnabled = true;
            }
            else
            {
                Update();
            }
        }

        private async Task DisableRemoteAccessAsync()
        {
            var task = progressService.ShowProgressAsync<bool>(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Client.Properties.Resources.RemoteAccessDialog_DisableProgress;
                model.AddErrorMessage<Exception>(Client.Properties.Resources.RemoteAccessDialog_DisableFailed);

                // Before a disable IsRemoteAccessEnabled is true, so a plain Fail yields the
                // disable-failed text.
                var result = await remoteAccessFacade.DisableRemoteAccessAsync(serverId, ct);
                if (TryGetErrorMessage(result, out string message))
                {
                    ShowWarningMessage(message, model);
                }

                return result == RemoteAccessResultDto.Success;
            });

            task.FailOnFaulted();

            var success = await task;
            // Mirrors enable: success clears the flag, and anything else reloads.
            if (success)
            {
                IsRemoteAccessEnabled = false;
            }
            else
            {
                Update();
            }
        }

        /// <summary>
        /// Hides the progress dialog, then shows the warning under the remote access heading.
        /// </summary>
        private void ShowWarningMessage(string message, IProgressViewModel model)
        {
            model.Hide();
            viewService.ShowMessageBox(this, message, Client.Properties.Resources.SecureRemoteAccess, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Maps a result to a warning text and says whether one applies: NoContact gives the
        /// no-contact text and true, while Success falls to the default and gives null and false.
        /// </summary>
        private bool TryGetErrorMessage(RemoteAccessResultDto result, out string message)
        {
            switch (result)
            {
                case RemoteAccessResultDto.Fail:
                    message = IsRemoteAccessEnabled
                        ? Client.Properties.Resources.RemoteAccessDialog_DisableFailed
                        : Client.Properties.Resources.RemoteAccessDialog_EnableFailed;
                    return true;
                case RemoteAccessResultDto.InvalidCredentials:
                // Weak credentials are reported with the same text as invalid ones.
                case RemoteAccessResultDto.WeakCredentialsFailed:
                    message = Client.Properties.Resources.RemoteAccessDialog_InvalidCredentials;
                    return true;
                case RemoteAccessResultDto.NoContact:
                    message = Client.Properties.Resources.RemoteAccessDialog_NoContact;
                    return true;
                case RemoteAccessResultDto.MyTelvonexAccountHasChanged:
                    message = Client.Properties.Resources.RemoteAccessDialog_MyTelvonexAccountHasChanged;
                    return true;
                default:
                    message = null;
                    return false;
            }
        }

        /// <summary>
        /// Same cancel-then-restart pattern as the account page: the previous load is cancelled,
        /// and nothing starts while no server is chosen.
        /// </summary>
        private void Update()
        {
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            if (serverId == ServerId.Empty)
            {
                return;
            }

            updateCts = new CancellationTokenSource();
            UpdateAsync(serverId, updateCts.Token).FailOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;
                // Queried first because the account flag below depends on it.
                IsRemoteAccessEnabled = await remoteAccessFacade.IsRemoteAccessEnabledAsync(id, ct);

                var myTelvonexAccountDto = await myTelvonexFacade.GetMyTelvonexAccountAsync(id, ct);
                // Remote access being on counts as having an account even when none is returned:
                // no account with remote access on gives true.
                IsMyTelvonexAccountExisting = (myTelvonexAccountDto != null) || IsRemoteAccessEnabled;
            }
            catch (OperationCanceledException)
            {
                // Ok
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
            finally
            {
                // Cleared on every path, including cancellation and logged failures.
                IsLoading = false;
            }
        }

        private static void ShowTermsOfUse()
        {
            try
            {
                // Opens the terms page with the default handler; a failure is only logged, at info
                // level.
                Process.Start(TermsOfUse);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Could not open webpage. {0}", ex);
            }
        }
    }
}
