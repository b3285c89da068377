using Client.DeviceWeb;
using Client.Tabs;

namespace Client.Common.UI.Controls.Web.Private.Handlers;

/// <summary>
/// Picks the surface that answers a basic authentication challenge of a tab's page.
/// </summary>
internal static class BasicAuthenticationRouter
{
    /// <summary>
    /// Pages behind the proxy that need proxy credentials are answered from the credential store,
    /// one challenge at a time (a second one while the first runs is cancelled); every other page
    /// asks the user.
    /// </summary>
    public static BasicAuthenticationRoute DetermineRoute(ITabViewModel tab, bool proxyAuthenticationInProgress)
    {
        if (tab is IProxyAuthenticationTarget { RequiresProxyCredentialAuthentication: true })
        {
            return proxyAuthenticationInProgress
                ? BasicAuthenticationRoute.CancelDuplicate
                : BasicAuthenticationRoute.ProxyCredentialStore;
        }

        return BasicAuthenticationRoute.CredentialsDialog;
    }
}
