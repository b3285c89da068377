/*
 * Drives the sign-in dialog's embedded browser. On load it listens for frame loads and navigates
 * to the authorize address from the OAuth service. It closes the dialog with a failure if no
 * address comes back. When a frame's address carries a verifier in its query, it passes that
 * verifier once to the service and closes with the result. Two flags guard against a repeated
 * exchange and against closing twice.
 */
namespace Client.Application.LogOn.Private.WebSignIn
{
	using System;
	using System.Threading.Tasks;
	using System.Windows;
	using Telvonex.Core.Threading;
	using Telvonex.Core.Threading.CrashOnFaulted;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.Telemetry;
	using Telvonex.UI.UIDispatcher;
	using Telvonex.Web;
	using Client.Common.Telemetering;
	using Client.Common.UI.Controls.Web;
	using Client.Properties;

	public class SignInViewModel : DialogViewModelBase, ISignInViewModel
	{
		/// <summary>
		/// Query key whose value is the verification pin passed to the token exchange.
		/// </summary>
		private const string OAuthVerifier = "oauth_verifier";

		private readonly IDispatcherService dispatcherService;
		private readonly IUrlService urlService;
		private readonly ISignInOAuthService signInOAuthService;
		private readonly IViewService viewService;

		/// <summary>
		/// Reset on load, set on unload or once a dialog result is sent; Close checks it both
		/// before and inside the dispatched action.
		/// </summary>
		private bool isClosed = false;
		/// <summary>
		/// Lets only the first frame with a verifier start an exchange; it is cleared each time the
		/// sign-in page is requested.
		/// </summary>
		private bool verificationPinAcquired = false;

		public SignInViewModel(IDispatcherService dispatcherService, IUrlService urlService, ISignInOAuthService signInOAuthService, IViewService viewService, IWebBrowserViewModel webBrowserViewModel)
		{
			this.WebBrowserViewModel = webBrowserViewModel;
			this.dispatcherService = dispatcherService;
			this.urlService = urlService;
			this.signInOAuthService = signInOAuthService;
			this.viewService = viewService;
		}

		public IWebBrowserViewModel WebBrowserViewModel { get; }

		public override void OnLoaded()
		{
			base.OnLoaded();
			this.isClosed = false;

			this.WebBrowserViewModel.FrameLoadStart += this.OnFrameLoadStart;

			this.ShowSignInPageAsync().CrashOnFaulted();
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			this.isClosed = true;

			this.WebBrowserViewModel.FrameLoadStart -= this.OnFrameLoadStart;
		}

		/// <summary>
		/// A null address means the temporary credentials could not be obtained, so the dialog
		/// closes at once with a failure message.
		/// </summary>
		private async Task ShowSignInPageAsync()
		{
			this.verificationPinAcquired = false;

			Uri temporaryCredentialsAddress = await this.signInOAuthService.TryGetTemporaryCredentialsAsync();

			if (temporaryCredentialsAddress != null)
			{
				this.WebBrowserViewModel.Address = temporaryCredentialsAddress.ToString();
			}
			else
			{
				// we can't reach MyTelvonex
				this.Close(false);
			}
		}

		private async Task TryStoreTokenCredentialsAsync(string verificationPin)
		{
			this.Close(await this.signInOAuthService.TryStoreTokenCredentialsAsync(verificationPin));
		}

		/// <summary>
		/// The failure message box appears before the closed check, so it is shown even if the
		/// window is already unloaded.
		/// </summary>
		private void Close(bool success)
		{
			if (!success)
			{
				this.viewService.ShowMessageBoxWithTelemetry(this, Resources.SignInViewModel_Failed_to_contact_MyTelvonex, Resources.MyTelvonex_Title,
					MessageBoxButton.OK, MessageBoxImage.Hand, UserInteractionTelemetryResources.FailedToContactMyTelvonex);
			}

			if (this.isClosed)
			{
				return;
			}

			// The result is sent on the UI thread, and isClosed is checked again there, because
			// the window may unload between dispatch and execution.
			this.dispatcherService.DispatchOnUIThread(
				() =>
				{
					if (!this.isClosed)
					{
						this.DialogResultCommand.Execute(success);
						this.isClosed = true;
					}
				});
		}

		/// <summary>
		/// Focus goes to the browser on every frame load, even when no verifier is found.
		/// </summary>
		private void OnFrameLoadStart(object sender, EventArgs<string> e)
		{
			this.WebBrowserViewModel.SetFocus();

			if (this.verificationPinAcquired || string.IsNullOrEmpty(e.Data))
			{
				return;
			}

			// e.Data is the frame's address; a frame without the verifier key leaves the flag
			// unset, so later frames are still checked.
			string verificationPin = this.urlService.ParseQueryString(e.Data)[OAuthVerifier];
			if (string.IsNullOrEmpty(verificationPin))
			{
				return;
			}

			this.verificationPinAcquired = true;
			this.TryStoreTokenCredentialsAsync(verificationPin).CrashOnFaulted();
		}
	}
}
