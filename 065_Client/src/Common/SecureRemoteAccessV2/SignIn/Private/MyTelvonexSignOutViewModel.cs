/*
 * Runs the sign-out dialog. SignOutCommand first tries an online sign-out: it sets the stored
 * security identifier as a cookie and loads the Telvonex Connect logout page in the embedded
 * browser. Frame load events from the browser complete a new completion source for each attempt
 * when the logout callback or about:blank is reached, and SignOutAsync waits on it for at most ten
 * seconds. Whatever the online outcome, it then deletes the local cookies, forgets the cached
 * sign-in and closes the dialog with true on the UI thread, or shows an error if forgetting fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using CefSharp;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Common.UI.Controls.Web;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    internal class MyTelvonexSignOutViewModel : DialogViewModelBase
    {
        #region Private members

        /// <summary>
        /// The longest wait for the online logout page to report back before sign-out goes on
        /// locally.
        /// </summary>
        private static readonly TimeSpan OnlineTimeout = TimeSpan.FromSeconds(10); 

        private readonly Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService;
        private readonly IMyTelvonexSignInService myTelvonexSignInService;

        /// <summary>
        /// Replaced on every sign-out attempt and completed by OnFrameLoadStart; it is null until
        /// the first attempt, and the handler allows for that.
        /// </summary>
        private TaskCompletionSource<bool> signedOutOnline;

        #endregion

        #region Constructor

        public MyTelvonexSignOutViewModel(Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService,
            IMyTelvonexSignInService myTelvonexSignInService,
            IWebBrowserViewModel webBrowserViewModel)
        {
            this.dispatcherService = dispatcherService;
            this.myTelvonexSignInService = myTelvonexSignInService;

            WebBrowserViewModel = webBrowserViewModel;
            SignOutCommand = new RelayCommandAsync(SignOutAsync);

            SetDialogTitle();

            IsSigningOut = false;
            HadErrors = false;
            ErrorReasonText = string.Empty;
        }

        #endregion

        #region Public properties

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public ICommand SignOutCommand { get; }

        public string DialogTitle
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Wraps the cached organization name in parentheses, so Sales becomes (Sales).
        /// </summary>
        public string SelectedOrganizationName => $"({myTelvonexSignInService.SelectedOrganizationName})";

        public bool IsSigningOut
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool HadErrors
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public string ErrorReasonText
        {
            get => Get<string>();
            private set => Set(value);
        }

        #endregion

        #region Public methods

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribed while the dialog is loaded and removed in OnUnloaded, so frame events
            // reach this view model only while the dialog is shown.
            WebBrowserViewModel.FrameLoadStart += OnFrameLoadStart;
        }

        public override void OnUnloaded()
        {
            WebBrowserViewModel.FrameLoadStart -= OnFrameLoadStart;

            base.OnUnloaded();
        }

        #endregion

        #region Private methods

        private void SetDialogTitle()
        {
            DialogTitle = Properties.Resources.SRAv2_Title;

            if (DevelopmentFeatures.CloudStaging)
            {
                DialogTitle += " [STAGE]";
            }
        }

        private async Task SignOutAsync()
        {
            Log.Info($"Signing out...");

            IsSigningOut = true;

            // When navigation cannot start, the wait is skipped entirely and sign-out continues
            // locally.
            if (TryNavigateToMyTelvonexSignOut())
            {
                var cts = new CancellationTokenSource();
                // Whichever finishes first wins, the completion source or the ten second delay; a
                // false result from about:blank also ends the wait early, and both results are
                // handled the same way.
                if (await Task.WhenAny(signedOutOnline.Task, Task.Delay(OnlineTimeout, cts.Token)) == signedOutOnline.Task)
                {
                    // Cancelling the token stops the pending delay once the logout page has
                    // answered.
                    await cts.CancelAsync();
                }
                else
                {
                    Log.Warn($"MyTelvonex online sign-out timed out, proceeding locally...");
                }
            }

            // Local cleanup runs in every case, so sign-out still succeeds offline as long as the
            // cached data can be erased.
            await DeleteTelvonexConnectCookiesAsync();

            // If forgetting fails, the dialog stays open and shows the error instead of closing.
            if (!myTelvonexSignInService.TryForgetSignIn())
            {
                Log.Error($"Failed to erase cached sign-in information");

                ErrorReasonText = Properties.Resources.SRAv2_SignOut_IssueReasonClouldNotEraseSignInData;
                HadErrors = true;
                return;
            }

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                DialogResultCommand.Execute(true);
            });
        }

        private bool TryNavigateToMyTelvonexSignOut()
        {
            // Created before any check, so OnFrameLoadStart completes the source that belongs to
            // the current attempt.
            signedOutOnline = new TaskCompletionSource<bool>();

            if (DevelopmentFeatures.CloudStaging)
            {
                Log.Debug("MyTelvonex sign-out dialog targeting stage");
            }

            if (!myTelvonexSignInService.SecurityIdentifier.TryDecrypt(out var securityIdentifier))
            {
                Log.Warn($"Failed to decrypt security identifier before navigating to sign-out page");
                return false;
            }

            // The decrypted identifier is set as a cookie scoped to the logout URL, so the logout
            // request carries the session being ended.
            var cookie = new Cookie(TelvonexConnectHelper.SecurityIdentifierCookieName, securityIdentifier);

            if (!WebBrowserViewModel.TrySetCookie(cookie, TelvonexConnectHelper.TelvonexConnectLogoutUrl))
            {
                Log.Warn($"Failed to set security identifier cookie before navigating to sign-out page");
                return false;
            }

            WebBrowserViewModel.Address = TelvonexConnectHelper.TelvonexConnectLogoutUrl;

            return true;
        }

        private void OnFrameLoadStart(object sender, EventArgs<string> eventArgs)
        {
            // Null event arguments and empty URLs are ignored.
            if (string.IsNullOrEmpty(eventArgs?.Data))
            {
                return;
            }

            if (eventArgs.Data == TelvonexConnectHelper.TelvonexConnectLogoutCallbackUrl)
            {
                Log.Info("MyTelvonex sign-out completed, redirect caught");

                // TrySetResult lets repeated or late frame events pass without throwing once the
                // source is complete.
                signedOutOnline?.TrySetResult(true);
                return;
            }

            // A blank page is read as the logout page failing to load, and it ends the wait with
            // false.
            if (eventArgs.Data == "about:blank")
            {
                Log.Warn($"Failed to sign-out of MyTelvonex online (client might be offline) proceeding locally...");

                signedOutOnline?.TrySetResult(false);
            }
        }

        private static async Task DeleteTelvonexConnectCookiesAsync()
        {
            if (Cef.IsInitialized && Cef.GetGlobalCookieManager() is { } cookieManager)
            {
                var deletions = await cookieManager.DeleteCookiesAsync(TelvonexConnectHelper.TelvonexConnectDomain, string.Empty);
                deletions += await cookieManager.DeleteCookiesAsync("*.vendor.example", string.Empty);

                if (deletions > 0)
                {
                    Log.Debug($"Deleted {deletions} local Telvonex Connect cookies while signing out.");
                    return;
                }
            }

            Log.Warn($"Failed to delete any local Telvonex Connect cookies during sign-out.");
        }

        #endregion
    }
}
