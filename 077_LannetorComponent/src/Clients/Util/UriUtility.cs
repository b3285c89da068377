/*
 * Normalizes and validates service URLs: https is always accepted as a scheme, and plain http only
 * while ComponentConfiguration.IsDev is true. Validation then requires the rest to be localhost, a
 * dotted host name or an IPv4 address, each with an optional port of up to five digits and no
 * path.
 */
using System.Text.RegularExpressions;
using Lannetor.Component.Shared;

namespace Lannetor.Component.Clients.Util
{
    public static partial class UriUtility
    {
        public static string EnsureHttpsPrefix(string url)
        {
            url = url.ToLower();
            return CorrectHttpPrefix(url) ? url : $"https://{url}";
        }

        public static bool IsValidUrl(string url)
        {
            return CorrectHttpPrefix(url) && (LocalHostPattern().IsMatch(url) || ValidUrlPattern().IsMatch(url)
                || ValidIpPattern().IsMatch(url));
        }

        [GeneratedRegex(@"^https?://localhost(?::\d{1,5})?$")]
        private static partial Regex LocalHostPattern();
        [GeneratedRegex(@"^https?://(([\da-zA-Z]+\.)+[a-zA-Z]+)(?::\d{1,5})?$")]
        private static partial Regex ValidUrlPattern();
        [GeneratedRegex(@"^https?://(?:\d{1,3}\.){3}\d{1,3}(?::\d{1,5})?$")]
        private static partial Regex ValidIpPattern();

        private static Regex HttpsPattern()
        {
            return new Regex(@"^https://");
        }
        private static Regex HttpPattern()
        {
            return new Regex(@"^http://");
        }
        private static bool CorrectHttpPrefix(string url)
        {
            // Because && binds tighter than ||, this reads as (http and dev) or https.
            return HttpPattern().IsMatch(url) && ComponentConfiguration.IsDev || HttpsPattern().IsMatch(url);
        }
        
    }
}
