using System;
using System.Linq;

namespace CA.Core.Net
{
    /// <summary>
    /// Device addresses as typed by the user: a host name or IP address, or a whole URI (scheme://...).
    /// </summary>
    public static class UriHelper
    {
        /// <summary>The port given with an address that is a whole URI: the URI says the port, if any.</summary>
        public const int NoPort = 0;

        private const string SchemeSeparator = "://";

        /// <summary>True when the address starts with one of the schemes followed by "://" (any case).</summary>
        public static bool HasScheme(string address, params string[] schemes)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            var trimmed = address.Trim();
            return schemes.Any(scheme => trimmed.StartsWith(scheme + SchemeSeparator, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>True when the address is a whole absolute URI (scheme://...).</summary>
        public static bool IsUri(string address)
        {
            return !string.IsNullOrWhiteSpace(address)
                && address.IndexOf(SchemeSeparator, StringComparison.Ordinal) > 0
                && Uri.TryCreate(address.Trim(), UriKind.Absolute, out _);
        }

        /// <summary>True for an http:// or https:// address.</summary>
        public static bool IsWebUri(string address)
        {
            return HasScheme(address, "http", "https") && IsUri(address);
        }

        /// <summary>The address without surrounding white space and trailing slashes.</summary>
        public static string CleanUpAddress(string address)
        {
            return address?.Trim().TrimEnd('/');
        }

        /// <summary>The address without its "scheme://" part.</summary>
        public static string RemoveProtocol(string address)
        {
            if (address == null)
            {
                return null;
            }

            var index = address.IndexOf(SchemeSeparator, StringComparison.Ordinal);
            return index < 0 ? address : address.Substring(index + SchemeSeparator.Length);
        }
    }
}
