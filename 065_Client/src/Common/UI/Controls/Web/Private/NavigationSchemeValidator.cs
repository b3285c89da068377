/*
 * Sorts a navigation target by its URI scheme into one of three outcomes: load it in the browser,
 * hand it to an external launcher, or block it. ClassifyScheme parses the string first, then
 * checks the navigable set before the external check.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.Controls.Web.Private
{
    [SingleInstance]
    internal class NavigationSchemeValidator : INavigationSchemeValidator
    {
        /// <summary>
        /// Compared case-insensitively; any scheme not listed here is not navigable.
        /// </summary>
        private static readonly HashSet<string> AllowedNavigationSchemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "https",
            "http",
            "about"
        };

        public bool IsNavigationSchemeAllowed(Uri uri)
        {
            return AllowedNavigationSchemes.Contains(uri.Scheme);
        }

        public bool IsExternalLaunchAllowed(Uri uri)
        {
            return string.Equals(uri.Scheme, "mailto", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Parses and classifies a navigation target in one place, so every entry point agrees about it.
        /// </summary>
        public NavigationSchemeDecision ClassifyScheme(string uri, out Uri parsedUri)
        {
            // Relative or unparsable strings are blocked, and parsedUri is then null.
            if (!Uri.TryCreate(uri, UriKind.Absolute, out parsedUri))
            {
                return NavigationSchemeDecision.Block;
            }

            if (IsNavigationSchemeAllowed(parsedUri))
            {
                return NavigationSchemeDecision.Allow;
            }

            if (!IsExternalLaunchAllowed(parsedUri))
            {
                return NavigationSchemeDecision.Block;
            }

            // For example, a mailto URI is not in the navigable set but passes the external check,
            // so it ends up here.
            return NavigationSchemeDecision.ExternalLaunch;
        }
    }
}
