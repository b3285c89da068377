using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private
{
    [SingleInstance]
    internal sealed class WebView2EnvironmentFactory : IWebView2EnvironmentFactory
    {
        /// <summary>
        /// The folder that hosts the distributed WebView2 runtime, <em>next to the executable</em>.
        /// </summary>
        /// <remarks>
        /// The client ships its own runtime rather than taking the one installed on the machine.
        /// </remarks>
        private const string RuntimeFolderName = "WebView2RuntimeX64";
        private const string RuntimeExecutableName = "msedgewebview2.exe";

        private readonly string runtimeFolder =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RuntimeFolderName);

        // HWND_MESSAGE == (HWND)-3, the "message-only window" parent: the controller's window is
        // never shown and receives no input.
        private readonly IntPtr messageOnlyWindow = new IntPtr(-3);

        /// <summary>
        /// Only checks that the executable exists; the version is compared after the environment is
        /// created.
        /// </summary>
        public bool IsRuntimeAvailable =>
            File.Exists(Path.Combine(runtimeFolder, RuntimeExecutableName));

        public async Task<CoreWebView2Environment> CreateAsync(
            string userDataFolder, CoreWebView2EnvironmentOptions options)
        {
            // An override such as an environment variable or policy can make the runtime differ
            // from runtimeFolder, which is why the version is checked afterwards.
            var environment = await CoreWebView2Environment
                .CreateAsync(runtimeFolder, userDataFolder, options);

            // The runtime is chosen by CoreWebView2Environment.CreateAsync; this only records it, and
            // warns when a browser started on a runtime other than the one this client ships.
            VerifyRuntimeVersion(environment.BrowserVersionString);

            return environment;
        }

        public async Task<IKeepAliveBrowser> CreateKeepAliveBrowserAsync(
            CoreWebView2Environment environment)
        {
            // Parenting to the message-only window lets the browser process stay alive without any
            // visible host window.
            var controller = await environment.CreateCoreWebView2ControllerAsync(messageOnlyWindow);
            var keepAlive = new KeepAliveBrowser(controller);

            // Once the controller exists it must be disposed on every failure path, otherwise its
            // browser process stays running.
            try
            {
                controller.IsVisible = false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Release the controller that was just created.
                keepAlive.Dispose();
                // Rethrow keeps the original stack so the caller sees why the keep-alive browser
                // failed.
                throw;
            }

            return keepAlive;
        }

        private void VerifyRuntimeVersion(string startedVersion)
        {
            var executablePath = Path.Combine(runtimeFolder, RuntimeExecutableName);

            string shippedVersion;
            try
            {
                // FileVersion can be null when the file has no version resource, which then logs
                // as a mismatch.
                shippedVersion = FileVersionInfo.GetVersionInfo(executablePath).FileVersion;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The environment has already been created; the version comparison is only logged.
                Log.Info($"Created an embedded web browser environment on WebView2 {startedVersion}. "
                         + $"The version of the runtime in {runtimeFolder} could not be read: {ex.Message}");
                return;
            }

            // Both strings come from the same runtime files when nothing overrides them, so a
            // difference means another runtime was picked.
            if (string.Equals(startedVersion, shippedVersion, StringComparison.OrdinalIgnoreCase))
            {
                Log.Info($"Created an embedded web browser environment on WebView2 {startedVersion}.");
            }
            else
            {
                Log.Warn($"Created an embedded web browser environment on WebView2 {startedVersion}, "
                         + $"but the runtime shipped with this client is {shippedVersion}. "
                         + $"Another runtime has been selected by an override, or the installation in "
                         + $"{runtimeFolder} has been changed.");
            }
        }
    }
}
