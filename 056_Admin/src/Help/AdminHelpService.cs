/*
 * Opens context help for the admin UI whenever the WPF Help command is executed on a
 * FrameworkElement. RegisterHelpCommandHandler installs a class-wide binding, and each Help
 * command then runs ShowHelpAsync. When the internet is reported as available, BuildAddressAsync
 * uses IsAddressAccessibleAsync to probe an online help page in the server language, then one in
 * the default language. The first page that answers with a success status is opened in the
 * browser. When offline, or when neither page answers, ShowAcsOfflineHelp opens a local HTML file
 * from the executable's Help folder instead.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Localization;
using CA.Core.Net;
using CA.Core.Web;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Admin.Help
{
    [SingleInstance]
    public class AdminHelpService : IAdminHelpService
    {
        /// <summary>
        /// Section identifier added to the online query string and also used as the fragment of the
        /// offline file URL, so both help sources request the same section.
        /// </summary>
        private const string Topic = "t10128906";

        private readonly IInternetAvailabilityService internetAvailabilityService;
        private readonly ILocalizationService localizationService;

        public AdminHelpService(IInternetAvailabilityService internetAvailabilityService, ILocalizationService localizationService)
        {
            this.internetAvailabilityService = internetAvailabilityService;
            this.localizationService = localizationService;
        }

        public void RegisterHelpCommandHandler()
        {
            // Registering on FrameworkElement as a class binding lets every element in the
            // application handle Help (F1 by default) without a binding on each window.
            var inputBinding = new CommandBinding(ApplicationCommands.Help, this.ExecuteShowHelp);
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), inputBinding);
        }

        private void ExecuteShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            // ShowHelpAsync is not awaited, so the handler returns at once while the network
            // probes run; the returned task is handed to FailOnFaulted.
            this.ShowHelpAsync().FailOnFaulted();
        }

        private async Task ShowHelpAsync()
        {
            // The locale comes from the server language setting rather than the UI culture, and
            // both the online and the offline paths use it.
            var locale = this.localizationService.GetServerLanguageCodeSetting();
            if (this.internetAvailabilityService.IsConnectedToInternet)
            {
                var address = await this.BuildAddressAsync(locale);

                // A null address means neither online page answered, so control falls through to
                // the offline help below.
                if (!string.IsNullOrEmpty(address))
                {
                    try
                    {
                        // Open the online help in a separate browser window
                        System.Diagnostics.Process.Start(address);
                    }
                    catch (Win32Exception e)
                    {
                        Log.Warn($"Failed to open help: {e}");
                        // If the browser cannot be launched, the method returns here and the
                        // offline help is not tried.
                        return;
                    }

                    Log.Info("ControlEvent - Opening help address: {0}", address);
                    return;
                }
            }

            ShowAcsOfflineHelp(locale);
        }

        private async Task<string> BuildAddressAsync(string locale)
        {
            // Lowercasing with the invariant culture keeps the query value independent of the
            // current thread culture.
            var languageCode = LanguageCodeHelper.GetFiveLetterLanguageCode(locale, "-").ToLower(CultureInfo.InvariantCulture);

            var address = string.Format(
                CultureInfo.InvariantCulture,
                "{0}/?piaId=34074&language={1}&section={2}",
                "https://help.vendor.example",
                languageCode,
                Topic);

            // Each probe can wait up to the 7 second timeout, so with both pages unreachable the
            // user waits about 14 seconds before the offline help opens.
            if (await this.IsAddressAccessibleAsync(new Uri(address)))
            {
                return address;
            }

            // Falls back to the default language code, lowercased the same way, and probes again
            // with the same query layout.
            Log.Debug($"The online help {address} is not accessible. Default to English online help");

            address = string.Format(
                 CultureInfo.InvariantCulture,
                 "{0}/?piaId=34074&language={1}&section={2}",
                 "https://help.vendor.example",
                 LanguageCodeHelper.GetDefaultLanguageCode("-").ToLower(CultureInfo.InvariantCulture),
                 Topic);

            if (await this.IsAddressAccessibleAsync(new Uri(address)))
            {
                return address;
            }

            Log.Debug($"The English online help {address} is not accessible.");

            // Null tells ShowHelpAsync to use the offline help.
            return null;
        }

        private async Task<bool> IsAddressAccessibleAsync(Uri address)
        {
            try
            {
                // A new HttpClient is created for each probe and disposed afterwards; its Timeout
                // caps the whole GET at 7 seconds.
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(7);
                    var result = await httpClient.GetAsync(address);
                    if (result != null)
                    {
                        // Any non-success status, for example 404, yields false, so
                        // BuildAddressAsync moves on to the next candidate.
                        return result.IsSuccessStatusCode;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                Log.Info($"Failed to ping {address}, {e}");
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A timed-out request surfaces as a TaskCanceledException and ends up here rather
                // than in the HttpRequestException branch.
                Log.Warn($"An exception occurred when trying to ping {address}, {e}");
                return false;
            }

            return false;
        }

        private static void ShowAcsOfflineHelp(string locale)
        {
            // For example, locale "de-DE" gives TwoLetterISOLanguageName "de", so the file looked
            // up is Help/de.html next to the executing assembly.
            var culture = CultureInfo.CreateSpecificCulture(locale);
            var filename = string.Format(CultureInfo.InvariantCulture, "Help/{0}.html", culture.TwoLetterISOLanguageName);

            string filePath;
            var exeDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (File.Exists(filePath = Path.Combine(exeDirectory, filename)) == false)
            {
                // The English fallback file is used without checking whether it exists.
                filename = "Help/en.html";
                filePath = Path.Combine(exeDirectory, filename);
            }

            var browser = WebBrowserHelper.GetSystemDefaultBrowser();
            
            // Internet explorer is special.
            var absoluteFilePath = "file://\"{0}\"#{1}";
            // Every browser except Internet Explorer receives the file path wrapped in double
            // quotes inside the URL; Internet Explorer gets the path unquoted.
            if (browser == WebBrowserHelper.InternetExplorer)
            {
                absoluteFilePath = "file://{0}#{1}";
            }

            var address = string.Format(CultureInfo.InvariantCulture, absoluteFilePath, filePath, Topic);

            try
            {
                // The system may have an HTML editor installed (such as FrontPage or something else) so that it would be
                // registered as the application for ".html" documents. This is of no use if we want to show a web page, so 
                // we first try and directly open the default browser via the URL protocol.
                System.Diagnostics.Process.Start(browser, address);
            }
            catch (Win32Exception)
            {
                // The failed browser was not the IE, in this case we nevertheless want to try and open the help with IE as a last fallback.
                // The IE is special since it will not accept the URL protocol, but must be opened with the file path.
                address = string.Format(
                    CultureInfo.InvariantCulture,
                    "file://{0}#{1}",
                    Path.GetFullPath(filePath),
                    Topic);

                try
                {
                    // This second launch is the last attempt; if it fails, a warning is logged and
                    // no help is shown.
                    System.Diagnostics.Process.Start(WebBrowserHelper.InternetExplorer, address);
                }
                catch (Win32Exception)
                {
                    Log.Warn("Internet explorer not found");
                }
            }
        }
    }
}
