using CA.Core.Localization;
using Client.Themes.Constants;
using Telvonex.UI.Components;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Client.Configuration.ConnectedServices
{
    /// <summary>
    /// Adds the current theme and language to web addresses as query parameters. Existing query
    /// parameters are kept.
    /// </summary>
    internal class ConnectedServicesUrlAppender : IConnectedServicesUrlAppender
    {
        private readonly ILocalizationService localizationService;
        private readonly IThemeSelectorService themeSelectorService;
        public ConnectedServicesUrlAppender(ILocalizationService localizationService, IThemeSelectorService themeSelectorService)
        {
            this.localizationService = localizationService;
            this.themeSelectorService = themeSelectorService;
        }

        /// <summary>
        /// Appends the currently selected theme to the specified Uri.
        /// </summary>
        /// <param name="originalUri">The uri to append the theme to.</param>
        /// <returns>The specified Uri with the current theme appended.</returns>
        public Uri AppendWithCurrentTheme(Uri originalUri)
        {
            // If the query already has a "theme" key, Add keeps both values rather than replacing
            // the old one.
            NameValueCollection query = HttpUtility.ParseQueryString(originalUri.Query);
            string selectedTheme = NameHelper.IsDarkTheme(themeSelectorService.SelectedTheme) ? "dark" : "light";
            query.Add("theme", selectedTheme);
            string resultQuery = query.ToString();
            return string.IsNullOrEmpty(resultQuery) ? originalUri : new Uri(originalUri.GetLeftPart(UriPartial.Path) + "?" + resultQuery);
        }

        /// <summary>
        /// Appends the currently activated language to the specified Uri.
        /// <remarks>If no language is currently activated, no language is appended.</remarks>
        /// </summary>
        /// <param name="originalUri">The uri to append the language to.</param>
        /// <returns>The specified Uri with the activated language appended if a language is activated otherwise unchanged.</returns>
        public Uri AppendWithCurrentLanguage(Uri originalUri)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(originalUri.Query);
            // A null or empty language code adds nothing.
            if (!string.IsNullOrEmpty(localizationService.ActivatedLanguageCode))
            {
                query.Add("lang", localizationService.ActivatedLanguageCode);
            }
            string resultQuery = query.ToString();
            // With no language and no original query the result is empty, and the original
            // instance is returned unchanged.
            return string.IsNullOrEmpty(resultQuery) ? originalUri : new Uri(originalUri.GetLeftPart(UriPartial.Path) + "?" + resultQuery);
        }
    }
}
