/*
 * Configures the OAuth client used for device warranty sign-in and supplies the HTML page the
 * browser receives after the login redirect.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.Localization;
using Client.Management.DeviceWarranty.Oauth;
using System;

namespace Client.Management.DeviceWarranty.Private.ServerOauth
{
    [SingleInstance]
    public class OauthClientDeviceWarranty : OAuthClientBase, IOauthClientDeviceWarranty
    {
        /// <summary>
        /// Passes fixed identifiers, the local redirect host and path, a 30-day span and the
        /// language service to OAuthClientBase, which defines how they are used.
        /// </summary>
        public OauthClientDeviceWarranty(IPreferredLanguageService languageService)
            : base("device_warranty_prod", "http://localhost", "/login", TimeSpan.FromDays(30), languageService)
        { }


        protected override string GetRedirectResponseBody(ReturnHtmlSettings returnHtmlSettings)
        {
            var responseBodyStringBuilderPart1 = new[] { "<!DOCTYPE html>", "<html>", "  <head>", "    <title>", "      Contoso Device Manager", "    </title>", "  </head>", "  <body>", "    <h1>Contoso Device Manager</h1>", "    <p>Logged in successfully.</p>" };
            var responseBodyStringBuilderPart2 = new[] { "    <p>", "      Note: Your SolmeBex credentials may be stored locally in your browser, ", "      click ", $"      <a href=\"{MyaxisSignOutWebAddress}\">here </a>", "      to log out from your SolmeBex account in your browser.", "    </p>" };
            var responseBodyStringBuilderPart3 = new[] { "    <p>Go back to the ADM window to continue.</p>", "  </body>", "</html>" };

            var part1 = string.Join("\r\n", responseBodyStringBuilderPart1) + "\r\n";
            var part2 = string.Join("\r\n", responseBodyStringBuilderPart2) + "\r\n";
            var part3 = string.Join("\r\n", responseBodyStringBuilderPart3) + "\r\n";

            // Each part is joined with CRLF and ends with one, so the page stays well formed
            // whether or not the sign-out paragraph in part2 is placed between part1 and the
            // closing lines.
            return returnHtmlSettings.IncludeSignOutLink ? part1 + part2 + part3 : part1 + part3;
        }
    }
}
