/*
 * Opens help for the service-control application. When the machine is online, it builds a
 * help-site address from the server's language setting and topic and hands that address to the
 * process service. Otherwise, or when no address is produced, it opens a bundled local HTML page
 * in the system default browser. If the default browser cannot be started, it tries Edge instead.
 * Registering the command handler hooks the standard Help command for every framework element so
 * it always opens the service control topic.
 */
namespace ServiceControl.Help
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows.Input;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CA.Core.Localization;
    using CA.Core.Net;
    using CA.Core.Processes;
    using CA.Core.Web;

    /// <summary>
    /// Class to provide functionality for opening help topics.
    /// </summary>
    [SingleInstance]
    public class ServiceControlHelpService : IServiceControlHelpService
    {
        private const string DefaultRootAddress = @"https://help.vendor.example";
        private const string ServiceControlTopic = "pribevo-service-control";
        private const string ProductName = "pribevo-pro";

        private readonly IInternetAvailabilityService internetAvailabilityService;
        private readonly ILocalizationService localizationService;
        private readonly IProcessService processService;

        public ServiceControlHelpService(IInternetAvailabilityService internetAvailabilityService, ILocalizationService localizationService, IProcessService processService)
        {
            this.internetAvailabilityService = internetAvailabilityService;
            this.localizationService = localizationService;
            this.processService = processService;
        }

        /// <summary>
        /// Register the help command handler in the command binding manager.
        /// </summary>
        public void RegisterHelpCommandHandler()
        {
            // A class command binding on FrameworkElement applies to all instances, so Help from
            // any element in the application reaches ExecuteShowHelp.
            CommandManager.RegisterClassCommandBinding(typeof(System.Windows.FrameworkElement), new CommandBinding(ApplicationCommands.Help, ExecuteShowHelp));
        }

        /// <summary>
        /// Shows the help topic.
        /// </summary>
        /// <param name="topic">Name of the topic to show in help.</param>
        public void ShowHelpTopic(string topic)
        {
            // The locale is read before the connectivity check because both the online and offline
            // paths need it.
            var locale = this.localizationService.GetServerLanguageCodeSetting();

            if (this.internetAvailabilityService.IsConnectedToInternet)
            {
                string helpAddress = this.BuildAddress(locale, topic);

                if (!string.IsNullOrEmpty(helpAddress))
                {
                    Log.Info("ControlEvent - Opening topic manual {0}", topic);
                    this.processService.TryOpen(new Uri(helpAddress));
                    return;
                }
            }

            ShowOfflineHelp(locale, topic);
        }

        /// <summary>
        /// Sender and arguments are ignored, so every Help invocation shows the same service
        /// control topic.
        /// </summary>
        private void ExecuteShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            this.ShowHelpTopic(ServiceControlTopic);
        }

        /// <summary>
        /// Builds the help address.
        /// </summary>
        private string BuildAddress(string locale, string topic)
        {
            const string product = ProductName;
            const string rootAddress = DefaultRootAddress;
            // Example: a locale that maps to "en-us" and topic "setup" produce the root address
            // followed by /?product=pribevo-pro&language=en-us&section=setup.
            const string addressFormat = "{0}/?product={1}&language={2}&section={3}";

            // The language code is lowercased with the invariant culture so the query value does
            // not depend on the current UI culture.
            var codeWithDash = LanguageCodeHelper.GetFiveLetterLanguageCode(locale, "-").ToLower(CultureInfo.InvariantCulture);

            return string.Format(CultureInfo.InvariantCulture, addressFormat, rootAddress, product, codeWithDash, topic);
        }

        private static void ShowOfflineHelp(string locale, string topic)
        {
            var codeWithDash = LanguageCodeHelper.GetFiveLetterLanguageCode(locale, "-").ToLower(CultureInfo.InvariantCulture);
            // The local page is looked up under the application's base directory in a folder named
            // after the lowercased language code.
            var relativePath = string.Format(CultureInfo.InvariantCulture, "Help/{0}/pribevo-pro/index.html", codeWithDash);
            var basePath = AppContext.BaseDirectory;
            string localFile = Path.Combine(basePath, relativePath);

            // If the localised page is missing, it falls back to the English copy. That fallback
            // path is used without checking that it exists.
            if (!File.Exists(localFile))
            {
                relativePath = "Help/en-us/pribevo-pro/index.html";
                localFile = Path.Combine(basePath, relativePath);
            }

            var browser = WebBrowserHelper.GetSystemDefaultBrowser();

            // We use "file://" instead of "file:///" as on Windows 8.1, file path with three slashes do not work.
            var arg = string.Format(CultureInfo.InvariantCulture, "file://\"{0}\"#{1}", localFile, topic);

            try
            {
                // UseShellExecute lets the browser executable be resolved by the shell. A
                // Win32Exception here means it could not be started.
                Process.Start(new ProcessStartInfo(browser) { Arguments = arg, UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // default browser not found, try with Edge
                try
                {
                    Process.Start(new ProcessStartInfo(WebBrowserHelper.MsEdge) { Arguments = arg, UseShellExecute = true });
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // If the second attempt also fails, the failure is only logged and the method
                    // returns without showing help.
                    Log.Warn("Internet explorer not found");
                }
            }
        }
    }
}
