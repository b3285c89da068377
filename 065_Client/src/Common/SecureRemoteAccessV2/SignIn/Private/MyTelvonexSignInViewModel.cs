/*
 * Runs the sign-in dialog: an embedded browser shows the Telvonex Connect login page, and when the
 * browser is about to follow the redirect address, a background task takes over. It reads the
 * security identifier cookie, encrypts it and clears the browser's Telvonex Connect cookies. It
 * then trades the identifier for an access token, fetches the organizations and, if there are
 * several, waits on the OrganizationPickerViewModel for a choice. The result is cached through the
 * sign-in service and the dialog closes with true on the UI thread. Each failing step sets
 * ErrorReasonText, then HadErrors, and stops.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using CefSharp;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Common.UI.Controls.Web;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    internal class MyTelvonexSignInViewModel : DialogViewModelBase
    {
        #region Private members

        private readonly Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService;
        private readonly IMyTelvonexSignInService myTelvonexSignInService;
        private readonly ITelvonexConnectService telvonexConnectService;

        #endregion

        #region Constructor

        /// <summary>
        /// The picker is created once from the factory here, so its single selection task belongs
        /// to this dialog instance.
        /// </summary>
        public MyTelvonexSignInViewModel(Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService,
            IMyTelvonexSignInService myTelvonexSignInService,
            ITelvonexConnectService telvonexConnectService,
            IWebBrowserViewModel webBrowserViewModel,
            Func<OrganizationPickerViewModel> organizationPickerViewModelProvider)
        {
            this.dispatcherService = dispatcherService;
            this.myTelvonexSignInService = myTelvonexSignInService;
            this.telvonexConnectService = telvonexConnectService;

            WebBrowserViewModel = webBrowserViewModel;
            OrganizationPickerViewModel = organizationPickerViewModelProvider();

            SetDialogTitle();

            // The dialog starts in the browser sign-in state; the flags change as the redirect is
            // caught and the picker is shown.
            IsSigningIn = true;
            IsPickingOrganization = false;
            HadErrors = false;
            ErrorReasonText = string.Empty;
        }

        #endregion

        #region Public properties

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public string DialogTitle
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsSigningIn
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsPickingOrganization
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

        public OrganizationPickerViewModel OrganizationPickerViewModel { get; }

        #endregion

        #region Public methods

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The callback is hooked before navigation starts so that the first navigation events
            // reach OnBeforeBrowse; OnUnloaded clears it again.
            WebBrowserViewModel.OnBeforeBrowseCallback = OnBeforeBrowse;

            NavigateToMyTelvonexSignIn();
        }

        public override void OnUnloaded()
        {
            WebBrowserViewModel.OnBeforeBrowseCallback = null;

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

        private void NavigateToMyTelvonexSignIn()
        {
            if (DevelopmentFeatures.CloudStaging)
            {
                Log.Debug("MyTelvonex sign-in dialog targeting stage");
            }

            // Built as the login URL, a question mark and then the redirect parameter, so that
            // parameter forms the whole query string.
            var target =
                TelvonexConnectHelper.TelvonexConnectLoginUrl + "?" +
                TelvonexConnectHelper.RedirectQueryParameter;

            WebBrowserViewModel.Address = target;
        }

        private bool OnBeforeBrowse(string url)
        {
            WebBrowserViewModel.SetFocus();

            // This is a prefix match, so the redirect address with any path or query appended
            // still counts as sign-in completion.
            if (url.StartsWith(TelvonexConnectHelper.RedirectAddressUrl))
            {
                Log.Info("MyTelvonex sign-in completed, redirect caught");
                IsSigningIn = false;

                // The sign-in work runs on a thread pool task and the callback returns at once;
                // exceptions are caught here because nothing awaits this task.
                Task.Run(async () =>
                {
                    try
                    {
                        await SignInAsync();
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Exception occured while trying to sign in: {ex}");

                        ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonInternalError;
                        HadErrors = true;
                    }
                });

                // Only the redirect returns true; every other URL returns false, including
                // about:blank after it has flagged the offline error.
                return true;
            }

            // A navigation to about:blank is taken to mean that the page or the redirect failed to
            // load, and the user sees the appears-offline reason.
            if (url == "about:blank")
            {
                Log.Warn($"Could not load MyTelvonex sign-in page or redirect");

                ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonAppearsOffline;
                HadErrors = true;
            }

            return false;
        }

        private async Task SignInAsync()
        {
            Log.Info("Gathering post sign-in data...");

            var desiredCookie = TelvonexConnectHelper.SecurityIdentifierCookieName;
            // The current cookie name is tried first and the legacy session.sid name only if the
            // first is absent; desiredCookie ends up holding the last name tried, for the error
            // log.
            var securityIdentifierCookie = (await WebBrowserViewModel.GetCookiesAsync(new[] { desiredCookie })).FirstOrDefault();

            if (securityIdentifierCookie is null)
            {
                Log.Debug($"Failed to fetch security identifier ('{desiredCookie}'), searching for legacy cookie");
                desiredCookie = "session.sid";
                securityIdentifierCookie = (await WebBrowserViewModel.GetCookiesAsync(new[] { desiredCookie })).FirstOrDefault();
            }

            if (securityIdentifierCookie is null)
            {
                Log.Error($"Failed to fetch security identifier ('{desiredCookie}'), no such cookie");

                ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonNoCookie;
                HadErrors = true;
                return;
            }

            // The cookie value is encrypted at once, and only the encrypted form is passed to the
            // token and caching steps.
            var securityIdentifier =
                CA.Core.Security.Cryptography.EncryptedString.Encrypt(securityIdentifierCookie.Value);

            // This runs after the identifier has been copied out, because deleting first would
            // remove the cookie just read; a failed deletion only logs a warning and sign-in goes
            // on.
            await DeleteTelvonexConnectCookiesAsync();

            // On false, PickOrganizationAsync has already set the error state, so this returns
            // without closing the dialog.
            if (!await PickOrganizationAsync(securityIdentifier))
            {
                return;
            }

            // The dialog result command goes through the dispatcher because this method runs on
            // the thread pool task started in OnBeforeBrowse.
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    DialogResultCommand.Execute(true);
                });
        }

        private static async Task DeleteTelvonexConnectCookiesAsync()
        {
            // Deletion is tried only when CEF is initialized and a global cookie manager exists;
            // otherwise, or when both calls delete nothing, a warning is logged.
            if (Cef.IsInitialized && Cef.GetGlobalCookieManager() is { } cookieManager)
            {
                // An empty cookie name targets all cookies for that URL. Counts from both domains
                // are summed: for example, 3 plus 0 gives 3, which logs the debug line.
                var deletions = await cookieManager.DeleteCookiesAsync(TelvonexConnectHelper.TelvonexConnectDomain, string.Empty);
                deletions += await cookieManager.DeleteCookiesAsync("*.vendor.example", string.Empty);

                if (deletions > 0)
                {
                    Log.Debug($"Deleted {deletions} local Telvonex Connect cookies while signing in.");
                    return;
                }
            }

            Log.Warn($"Failed to delete any local Telvonex Connect cookies during sign-in.");
        }

        private async Task<bool> PickOrganizationAsync(CA.Core.Security.Cryptography.EncryptedString securityIdentifier)
        {
            var accessToken = await telvonexConnectService.GetAccessTokenAsync(securityIdentifier);

            if (accessToken is null)
            {
                Log.Error($"Failed to fetch Cognito access token");

                ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonNoAccessToken;
                HadErrors = true;
                return false;
            }

            var organizationList = await telvonexConnectService.GetOrganizationsAsync(accessToken);

            // Without any organization the flow cannot continue, so sign-in stops with the
            // no-organizations reason.
            if (organizationList.IsEmpty())
            {
                Log.Error($"Failed to fetch organizations");

                ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonNoOrganizations;
                HadErrors = true;
                return false;
            }

            // The first entry is the answer when there is exactly one; when there are several, the
            // user's choice replaces it.
            var organization = organizationList.First();

            if (organizationList.Count == 1)
            {
                Log.Info($"User only has access to a single organization, skipping picker");
                // Skip cancels the picker's selection task, but that task is never awaited on this
                // path, so the cancellation raises nothing here.
                OrganizationPickerViewModel.Skip();
            }
            else
            {
                Log.Info($"Prompting the user to select between {organizationList.Count} organizations");

                // With, for example, three organizations, the list is filled and
                // IsPickingOrganization stays true until the OK command completes
                // OrganizationSelection.
                OrganizationPickerViewModel.AddAvailableOrganizations(organizationList);

                IsPickingOrganization = true;
                // Waits for the user's choice with no timeout.
                organization = await OrganizationPickerViewModel.OrganizationSelection;
                IsPickingOrganization = false;
            }

            // The encrypted identifier and the chosen organization are cached, and only a
            // successful cache lets the dialog close.
            if (myTelvonexSignInService.TryCacheSignIn(securityIdentifier, organization))
            {
                return true;
            }

            Log.Error($"Failed to cache sign-in data");

            ErrorReasonText = Properties.Resources.SRAv2_SignIn_IssueReasonClouldNotStoreSignInData;
            HadErrors = true;
            return false;
        }

        #endregion
    }
}
