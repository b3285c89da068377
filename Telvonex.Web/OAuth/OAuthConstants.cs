using System;

namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The client's OAuth consumer credentials for the vendor's sign-in portal. They are the vendor's and are not
    /// written here: they come from the settings TELVONEX_OAUTH_CONSUMER_KEY and TELVONEX_OAUTH_CONSUMER_SECRET
    /// (environment); without them the portal refuses the sign-in.
    /// </summary>
    public static class OAuthConstants
    {
        public static ClientCredentials ClientConsumerCredentials =>
            new ClientCredentials(
                Environment.GetEnvironmentVariable("TELVONEX_OAUTH_CONSUMER_KEY") ?? string.Empty,
                Environment.GetEnvironmentVariable("TELVONEX_OAUTH_CONSUMER_SECRET") ?? string.Empty);
    }
}
