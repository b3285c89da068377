/*
 * Opens a web link through Process.Start and puts the user's preferred language into it when a
 * language-specific page exists. The link marks the language slot with "[/]". TryOpenInWebAsync
 * first tries "/code/" there and checks that address with an HTTP GET. If no language is set or
 * the check fails, it opens the link with a plain "/" in that slot instead.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Localization;

namespace Client.Management.DeviceWarranty.Private.UI
{
    [SingleInstance]
    internal class LanguageAdjustedWebLinkOpener : ILanguageAdjustedWebLinkOpener
    {
        private readonly IPreferredLanguageService languageService;

        public LanguageAdjustedWebLinkOpener(IPreferredLanguageService languageService)
        {
            this.languageService = languageService;
        }

        public async Task TryOpenInWebAsync(string webLinkWithLanguagePlaceHolderTag)
        {
            var languageCode = GetLanguageCode();
            if (languageCode != null)
            {
                // For example, with code xx-yy the link a/[/]b becomes a/xx-yy/b, and every
                // occurrence of the placeholder is replaced.
                var webLinkWithLanguageTag = webLinkWithLanguagePlaceHolderTag.Replace("[/]", "/" + languageCode + "/");
                var exits = await WebAddressCanBeFetchedSuccessfullyAsync(webLinkWithLanguageTag);
                if (exits)
                {
                    System.Diagnostics.Process.Start(webLinkWithLanguageTag);
                    return;
                }
            }

            var webLinkWithoutLanguageTag = webLinkWithLanguagePlaceHolderTag.Replace("[/]", "/");
            System.Diagnostics.Process.Start(webLinkWithoutLanguageTag);
        }

        private string GetLanguageCode()
        {
            var language = this.languageService.TryGetPreferredLanguage();
            // This is null when no language is preferred, which sends the caller straight to the
            // link without a language.
            return language != null ? LanguageCodeHelper.GetFiveLetterLanguageCode(language, "-").ToLower(CultureInfo.InvariantCulture) : null;
        }

        private static async Task<bool> WebAddressCanBeFetchedSuccessfullyAsync(string webAddress)
        {
            using (var httpClient = new HttpClient())
            {
                try
                {
                    using (var cancellationTokenSource = new CancellationTokenSource())
                    {
                        // The six-second limit means a slow server only delays the fallback and
                        // does not hold up opening a link indefinitely.
                        cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(6));
                        var response = await httpClient.GetAsync(new Uri(webAddress), cancellationTokenSource.Token);
                        // Only status 200 counts as a success. Any other status, a timeout or
                        // another non-fatal error gives false, and the caller then opens the
                        // fallback link.
                        return response.StatusCode == System.Net.HttpStatusCode.OK;
                    }
                }
                catch (OperationCanceledException)
                {
                    return false;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Exception: {0}", ex);
                    return false;
                }
            }
        }
    }
}
