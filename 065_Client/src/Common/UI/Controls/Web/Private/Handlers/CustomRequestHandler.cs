/*
 * Handles the WebView2 basic-authentication and server-certificate-error events for a browser
 * control that belongs to a tab, and shows dialogs only while no license splash is open and the
 * control's TabId matches a tab that is navigated to. Basic-auth requests go one of three ways. A
 * duplicate is cancelled while a proxy flow is running. In the proxy flow, a dialog is shown
 * synchronously and the credentials are stored asynchronously, which completes the deferral and
 * reloads the page. Otherwise a queued credentials dialog answers the challenge through
 * pendingChallenges. Certificate errors are allowed automatically by the client-certificate
 * service, by pinning or by user suppression, and otherwise a dialog decides while a deferral
 * holds the request. A small parser pulls the realm out of the challenge text for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common.WebProxy;
using Client.DeviceWeb;
using Client.Tabs;
using Client.Tabs.Settings;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
  internal class CustomRequestHandler : ICustomRequestHandler
  {
    private readonly IViewService viewService;
    private readonly IDispatcherService dispatcherService;
    private readonly IClientCertificateService clientCertificateService;
    private readonly ICertificatePinningService certificatePinningService;
    private readonly ICustomResourceRequestHandler resourceRequestHandler;
    private readonly ITabService tabService;
    private readonly Client.Common.LicenseHandling.ISplashService splashService;
    private readonly Client.Common.LicenseHandlingNew.ISplashService newSplashService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly Func<AuthenticationDialogViewModel> viewModelProvider;
    private readonly Func<InvalidCertificateDialogViewModel> invalidCertificateViewModelProvider;
    /// <summary>
    /// Tracks challenges awaiting an answer: ProvideCredentials ignores a challenge that Add
    /// rejects, AskForCredentials resolves each one through Answer, and CancelPendingAuthentication
    /// resolves the rest with CancelAll.
    /// </summary>
    private readonly PendingAuthenticationChallenges pendingChallenges = new PendingAuthenticationChallenges();
    /// <summary>
    /// Set only by CancelPendingAuthentication and never reset here, so every later
    /// AskForCredentials answers its challenge with null credentials.
    /// </summary>
    private bool isAuthenticationCancelled;
    /// <summary>
    /// The dialog currently shown by AskForCredentials, kept so CancelPendingAuthentication can
    /// close it; it is cleared in that method's finally block.
    /// </summary>
    private AuthenticationDialogViewModel openDialog;
    /// <summary>
    /// Marked volatile because it is set on the event thread but cleared in the finally of
    /// StoreCredentialsAndReloadAsync, which runs after awaits. While true, the router can return
    /// CancelDuplicate.
    /// </summary>
    private volatile bool proxyAuthenticationInProgress;

    public CustomRequestHandler(
      IViewService viewService,
      IDispatcherService dispatcherService,
      IClientCertificateService clientCertificateService,
      ICertificatePinningService certificatePinningService,
      ICustomResourceRequestHandler resourceRequestHandler,
      ITabService tabService,
      Client.Common.LicenseHandling.ISplashService splashService,
      Client.Common.LicenseHandlingNew.ISplashService newSplashService,
      IGeneralUserSettings generalUserSettings,
      Func<AuthenticationDialogViewModel> viewModelProvider,
      Func<InvalidCertificateDialogViewModel> invalidCertificateViewModelProvider)
    {
      this.viewService = viewService;
      this.dispatcherService = dispatcherService;
      this.clientCertificateService = clientCertificateService;
      this.certificatePinningService = certificatePinningService;
      this.resourceRequestHandler = resourceRequestHandler;
      this.tabService = tabService;
      this.splashService = splashService;
      this.newSplashService = newSplashService;
      this.generalUserSettings = generalUserSettings;
      this.viewModelProvider = viewModelProvider;
      this.invalidCertificateViewModelProvider = invalidCertificateViewModelProvider;
    }

    public Window Owner { get; set; }

    public Guid? TabId { get; set; }

    /// <summary>
    /// Forwards to the resource handler. The getter gives null when there is no handler, and the
    /// setter then does nothing.
    /// </summary>
    public string ComponentTelemetryName
    {
      get
      {
        return resourceRequestHandler?.ComponentTelemetryName;
      }
      set
      {
        if (resourceRequestHandler is null)
          return;
        resourceRequestHandler.ComponentTelemetryName = value;
      }
    }

    /// <summary>
    /// Chooses the old or new splash service depending on the ACSP toggle; while a splash is open,
    /// no dialog is shown and requests are cancelled.
    /// </summary>
    private bool IsLicenseSplashOpen => !CA.Core.FeatureToggling.DevelopmentFeatures.ACSP ? splashService.IsSplashOpen : newSplashService.IsSplashOpen;

    public ICustomResourceRequestHandler GetResourceRequestHandler() => resourceRequestHandler;

    public void CancelPendingAuthentication()
    {
      // The flag is set first so that AskForCredentials calls already queued by
      // BeginDispatchOnUIThread answer with nulls instead of opening a dialog. Executing the
      // command with false makes ShowDialog return false, and AskForCredentials then answers that
      // challenge with nulls in its finally.
      isAuthenticationCancelled = true;
      pendingChallenges.CancelAll();
      openDialog?.DialogResultCommand?.Execute(false);
    }

    public void HandleBasicAuthenticationRequested(
      object sender,
      CoreWebView2BasicAuthenticationRequestedEventArgs args)
    {
      if (IsLicenseSplashOpen)
      {
        args.Cancel = true;
      }
      else
      {
        // Without a TabId the control cannot be matched to a visible tab, so the request is
        // refused rather than prompting.
        if (!TabId.HasValue)
        {
          args.Cancel = true;
        }
        else
        {
          // Only a tab that is navigated to may prompt, so requests from background tabs are
          // cancelled.
          ITabViewModel tab = tabService.Tabs.FirstOrDefault(t => t.TabId == TabId && t.IsNavigatedTo);
          if (tab is null)
          {
            args.Cancel = true;
          }
          else
          {
            switch (BasicAuthenticationRouter.DetermineRoute(tab, proxyAuthenticationInProgress))
            {
              case BasicAuthenticationRoute.CancelDuplicate:
                Log.Info("Proxy authentication is already in progress for this page; cancelling the duplicate request.");
                args.Cancel = true;
                break;
              case BasicAuthenticationRoute.ProxyCredentialStore:
                // The explicit cast throws unless the tab implements IProxyAuthenticationTarget;
                // if it throws, the exception leaves this event handler.
                AuthenticateThroughProxy(args, (IProxyAuthenticationTarget) tab, tab.Name);
                break;
              case BasicAuthenticationRoute.CredentialsDialog:
                ProvideCredentials(args, tab);
                break;
            }
          }
        }
      }
    }

    public void HandleServerCertificateErrorDetected(
      object sender,
      CoreWebView2ServerCertificateErrorDetectedEventArgs args)
    {
      // Stays null when WebView2 supplies no certificate or conversion fails. IsCertificatePinned
      // then returns false, and the dialog shows No_Certificate_Found.
      X509Certificate2 x509Certificate2 = null;
      try
      {
        x509Certificate2 = args.ServerCertificate?.ToX509Certificate2();
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Warn(FormattableStringFactory.Create("Certificate conversion failed for {0}: {1}", args.RequestUri, ex.Message));
      }
      DoNotShowAgainList doNotShowAgainElements = generalUserSettings.DoNotShowAgainElements;
      // The checks run in order: client-certificate service, pinning, then the user's suppression
      // setting. Each grants AlwaysAllow, and only when all three fail is the user asked.
      if (clientCertificateService.ValidateClientCertificate(x509Certificate2))
      {
        Log.Info(FormattableStringFactory.Create("Certificate auto-approved by client certificate service for {0}", args.RequestUri));
        args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
      }
      else if (IsCertificatePinned(x509Certificate2, args.RequestUri))
      {
        Log.Info(FormattableStringFactory.Create("Certificate auto-approved by pinned certificate for {0}", args.RequestUri));
        args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
      }
      else if (doNotShowAgainElements.IsInvalidCertificateWarningSuppressed)
      {
        Log.Debug(FormattableStringFactory.Create("Certificate warning suppressed by user preference for {0}", args.RequestUri));
        args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
      }
      else
      {
        string requestUri = args.RequestUri;
        // Applies the same visibility rules as CanAskForCredentials; when they fail, the request
        // is cancelled silently apart from the log entry.
        if (!IsLicenseSplashOpen && TabId.HasValue && tabService.Tabs.Any(t => t.TabId == TabId && t.IsNavigatedTo))
        {
          // The deferral keeps WebView2 waiting while the dialog blocks. The finally completes it
          // even if building the view model or showing the dialog throws.
          CoreWebView2Deferral deferral = args.GetDeferral();
          try
          {
            InvalidCertificateDialogViewModel viewModel = invalidCertificateViewModelProvider();
            viewModel.ErrorCode = args.ErrorStatus.ToString();
            viewModel.Certificate = x509Certificate2?.ToString() ?? Properties.Resources.No_Certificate_Found;
            viewModel.Page = requestUri;
            bool accepted = false;
            // accepted is read right after this call, so this relies on DispatchOnUIThread running
            // the lambda before it returns. GetValueOrDefault turns a null dialog result into a
            // refusal.
            dispatcherService.DispatchOnUIThread((Action) (() => accepted = viewService.ShowDialog<InvalidCertificateDialog>(Owner, viewModel).GetValueOrDefault()));
            if (accepted)
            {
              args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
            }
            else
            {
              args.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
              Log.Warn(FormattableStringFactory.Create("WebView2 encountered an invalid certificate at [{0}] with error: [{1}]", requestUri, args.ErrorStatus));
            }
          }
          finally
          {
            deferral.Complete();
          }
        }
        else
        {
          args.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
          Log.Warn(FormattableStringFactory.Create("WebView2 encountered an invalid certificate at [{0}] with error: [{1}]", requestUri, args.ErrorStatus));
        }
      }
    }

    /// <summary>
    /// Returns null or empty input unchanged and otherwise falls back to the whole challenge. For
    /// example, `Basic realm="Device Admin"` gives "Device Admin", while plain `Basic` gives
    /// "Basic".
    /// </summary>
    internal static string GetRealm(string challenge) => string.IsNullOrEmpty(challenge) ? challenge : (TryGetRealm(challenge, out string realm) ? realm : challenge);

    /// <summary>
    /// Scans name=value pairs separated by commas or whitespace and returns the first pair named
    /// realm, compared case-insensitively. Tracing `Digest nonce="a", realm=r`: "Digest" has no '='
    /// and is skipped, nonce's quoted value is read and ignored, the comma is skipped, and realm=r
    /// yields "r".
    /// </summary>
    internal static bool TryGetRealm(string challenge, out string realm)
    {
      realm = string.Empty;
      if (string.IsNullOrEmpty(challenge))
        return false;
      int position = 0;
      while (position < challenge.Length)
      {
        SkipSeparators(challenge, ref position);
        string name = ReadToken(challenge, ref position);
        SkipWhitespace(challenge, ref position);
        if (position >= challenge.Length || challenge[position] != '=')
        {
          // ReadToken reads nothing when a '"' starts the token, so this step forces progress;
          // without it a leading quote would loop forever.
          if (name.Length == 0)
            ++position;
        }
        else
        {
          ++position;
          SkipWhitespace(challenge, ref position);
          // Quoted values are unescaped by ReadQuotedString. Unquoted values end at whitespace, a
          // comma, '=' or '"'.
          string value = position < challenge.Length && challenge[position] == '"' ? ReadQuotedString(challenge, ref position) : ReadToken(challenge, ref position);
          if (string.Equals(name, "realm", StringComparison.OrdinalIgnoreCase))
          {
            realm = value;
            return true;
          }
        }
      }
      return false;
    }

    internal void ProvideCredentials(IPendingAuthenticationChallenge challenge, ITabViewModel tab)
    {
      // A challenge that Add rejects is left to the earlier call that already holds it.
      if (!pendingChallenges.Add(challenge))
        return;
      // Host, realm and tab data are captured on the calling thread before queuing.
      // BeginDispatchOnUIThread returns at once, and AskForCredentials answers the challenge
      // later.
      string host = GetHost(challenge.Uri);
      string realm = GetRealm(challenge.Challenge);
      bool fromWebProxy = tab.Identifier == TabIdentifier.DeviceWebPage;
      string tabName = tab.Name;
      try
      {
        dispatcherService.BeginDispatchOnUIThread((Action) (() => AskForCredentials(challenge, host, realm, fromWebProxy, tabName)));
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Error("Could not ask for credentials; cancelling the request. {0}", (object) ex);
        // If queuing fails, the challenge is answered with nulls so it does not stay pending.
        pendingChallenges.Answer(challenge, null, null);
      }
    }

    private static void SkipWhitespace(string text, ref int position)
    {
      while (position < text.Length && char.IsWhiteSpace(text[position]))
        ++position;
    }

    private static void SkipSeparators(string text, ref int position)
    {
      while (position < text.Length && (char.IsWhiteSpace(text[position]) || text[position] == ','))
        ++position;
    }

    /// <summary>
    /// Stops before whitespace, ',', '=' or '"', so it may return an empty string when one of these
    /// is already at position.
    /// </summary>
    private static string ReadToken(string text, ref int position)
    {
      int start = position;
      while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != ',' && text[position] != '=' && text[position] != '"')
        ++position;
      return text.Substring(start, position - start);
    }

    /// <summary>
    /// Expects position on the opening quote. A backslash takes the next character literally, so
    /// `"a\"b"` gives `a"b`. The final increment steps past the closing quote; for an unterminated
    /// string it leaves position at Length + 1, which still ends the caller's loop.
    /// </summary>
    private static string ReadQuotedString(string text, ref int position)
    {
      StringBuilder stringBuilder = new StringBuilder();
      ++position;
      while (position < text.Length && text[position] != '"')
      {
        if (text[position] == '\\' && position + 1 < text.Length)
          ++position;
        stringBuilder.Append(text[position]);
        ++position;
      }
      ++position;
      return stringBuilder.ToString();
    }

    private bool IsCertificatePinned(X509Certificate2 x509, string requestUri) => x509 != null && Uri.TryCreate(requestUri, UriKind.Absolute, out Uri result) && this.certificatePinningService.Validate(x509, new DnsEndPoint(result.Host, result.Port), SslPolicyErrors.RemoteCertificateChainErrors).Status == Telvonex.ClientCommunication.Connection.Private.CertificateValidation.CertificateValidationStatus.Valid;

    /// <summary>
    /// Wraps the event args so they can be tracked and answered through pendingChallenges.
    /// </summary>
    private void ProvideCredentials(CoreWebView2BasicAuthenticationRequestedEventArgs args, ITabViewModel tab) => ProvideCredentials(new PendingAuthenticationChallenge(args), tab);

    private void AskForCredentials(
      IPendingAuthenticationChallenge challenge,
      string host,
      string realm,
      bool fromWebProxy,
      string tabName)
    {
      string userName = null;
      string password = null;
      // Runs later on the UI thread, so cancellation and tab visibility are checked again, since
      // either may have changed since the request was queued.
      if (isAuthenticationCancelled || !this.CanAskForCredentials())
      {
        pendingChallenges.Answer(challenge, null, null);
      }
      else
      {
        try
        {
          AuthenticationDialogViewModel authenticationDialogViewModel = viewModelProvider();
          authenticationDialogViewModel.Host = host;
          authenticationDialogViewModel.Realm = realm;
          authenticationDialogViewModel.FromWebProxy = fromWebProxy;
          authenticationDialogViewModel.TabName = tabName;
          AuthenticationDialogViewModel viewModel = authenticationDialogViewModel;
          this.openDialog = viewModel;
          // Returning here still runs the finally, which answers with null credentials, the same
          // as a cancel.
          if (!viewService.ShowDialog<AuthenticationDialog>(Owner, viewModel).GetValueOrDefault())
            return;
          // Credentials are sent if either field is filled, with the missing one as empty text;
          // for example, "admin" with no password gives ("admin", ""). If both are empty, the
          // answer is nulls.
          if (!string.IsNullOrEmpty(viewModel.UserName) || !string.IsNullOrEmpty(viewModel.Password))
          {
            userName = viewModel.UserName ?? string.Empty;
            password = viewModel.Password ?? string.Empty;
          }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
          Log.Error("ProvideCredentials failed; cancelling the request. {0}", (object) ex);
          userName = null;
          password = null;
        }
        finally
        {
          this.openDialog = null;
          pendingChallenges.Answer(challenge, userName, password);
        }
      }
    }

    private void AuthenticateThroughProxy(
      CoreWebView2BasicAuthenticationRequestedEventArgs args,
      IProxyAuthenticationTarget proxyTarget,
      string tabName)
    {
      CoreWebView2Deferral deferral = args.GetDeferral();
      bool deferralHandedOver = false;
      bool authenticationStarted = false;
      // Set before the dialog, so a request arriving while it is open is routed to
      // CancelDuplicate.
      this.proxyAuthenticationInProgress = true;
      try
      {
        AuthenticationDialogViewModel viewModel = viewModelProvider();
        viewModel.FromWebProxy = true;
        viewModel.TabName = tabName;
        viewModel.Host = GetHost(args.Uri);
        viewModel.Realm = GetRealm(args.Challenge);
        bool confirmed = false;
        dispatcherService.DispatchOnUIThread((Action) (() => confirmed = viewService.ShowDialog<AuthenticationDialog>(Owner, viewModel).GetValueOrDefault()));
        if (!confirmed)
        {
          args.Cancel = true;
        }
        else
        {
          proxyTarget.NotifyAuthenticationStarted();
          authenticationStarted = true;
          // The browser's own request is cancelled, and from here the deferral belongs to
          // StoreCredentialsAndReloadAsync, which completes it and clears the flag; the finally
          // below therefore skips both.
          args.Cancel = true;
          deferralHandedOver = true;
          // The task is not awaited; it is passed to CrashOnFaulted.
          StoreCredentialsAndReloadAsync(proxyTarget, viewModel.UserName, viewModel.Password, deferral).CrashOnFaulted();
        }
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Error("AuthenticateThroughProxy failed; cancelling the request. {0}", (object) ex);
        args.Cancel = true;
        // The target hears of failure only if it was already told the attempt had started.
        if (authenticationStarted)
          proxyTarget.NotifyAuthenticationFailed();
      }
      finally
      {
        // When the deferral was not handed over (dialog refused or an exception thrown), this is
        // the only place that completes it and clears the flag.
        if (!deferralHandedOver)
        {
          this.proxyAuthenticationInProgress = false;
          deferral.Complete();
        }
      }
    }

    /// <summary>
    /// Completes the deferral on the UI thread whether storing succeeded or threw. If storing
    /// threw, the exception propagates after that step, the reload is skipped, and the outer
    /// finally still clears proxyAuthenticationInProgress.
    /// </summary>
    private async Task StoreCredentialsAndReloadAsync(
      IProxyAuthenticationTarget proxyTarget,
      string userName,
      string password,
      CoreWebView2Deferral deferral)
    {
      try
      {
        bool credentialsStored;
        try
        {
          credentialsStored = await proxyTarget.StoreProxyCredentialsAsync(userName, password);
        }
        finally
        {
          try
          {
            await dispatcherService.DispatchOnUIThreadAsync(new Action(deferral.Complete));
          }
          catch (Exception ex) when (ex.IsNotFatal())
          {
            Log.Error("Failed to complete the proxy authentication deferral. {0}", (object) ex);
          }
        }
        try
        {
          // Reloads the page when the target reports the credentials stored, and otherwise tells
          // it the attempt failed. Both run on the UI thread, and errors are logged rather than
          // thrown.
          if (credentialsStored)
            await dispatcherService.DispatchOnUIThreadAsync(new Action(proxyTarget.ReloadWebPage));
          else
          {
            Log.Warn((object) "Failed to verify credentials entered for the proxied device web page; the page was not reloaded.");
            await dispatcherService.DispatchOnUIThreadAsync(new Action(proxyTarget.NotifyAuthenticationFailed));
          }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
          Log.Error("Failed to update the UI after proxy authentication. {0}", (object) ex);
        }
      }
      finally
      {
        this.proxyAuthenticationInProgress = false;
      }
    }

    /// <summary>
    /// Applies the same visibility rules as the event handlers: no splash open, a TabId set and a
    /// matching tab navigated to.
    /// </summary>
    private bool CanAskForCredentials() => !this.IsLicenseSplashOpen && TabId.HasValue && tabService.Tabs.Any(t => t.TabId == TabId && t.IsNavigatedTo);

    private static string GetHost(string uri)
    {
      try
      {
        return new Uri(uri).Host;
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        return uri;
      }
    }
  }
}
