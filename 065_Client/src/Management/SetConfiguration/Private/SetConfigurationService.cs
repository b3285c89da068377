/*
 * Drives the set-configuration flow for a list of device ids. An info dialog comes first, and it
 * is skipped once a registry value exists. An input dialog then collects the path, method, body
 * and content type. Finally a server job is started with that data. Cancelling either dialog ends
 * the flow with nothing sent. Server concurrency and communication failures are logged and shown
 * in a message box, while any other exception faults the returned task.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Telemetring;
using Client.Common;
using Client.Common.ClientRegistry;
using Client.Management.SetConfiguration.Private.UI;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.SetConfiguration;
using MessageBoxResultCM = System.Windows.MessageBoxResult;
using MessageBoxButtonCM = System.Windows.MessageBoxButton;
using MessageBoxImageCM = System.Windows.MessageBoxImage;

namespace Client.Management.SetConfiguration.Private
{
    internal class SetConfigurationService : ISetConfigurationService
    {
        /// <summary>
        /// Name of the registry value that hides the info dialog. Only whether the value exists is
        /// checked, not its content.
        /// </summary>
        private const string HideSetConfigurationInfoKey = "HideSetConfigurationInfo";

        private readonly ISetConfigurationFacade setConfigurationFacade;
        private readonly IViewService viewService;
        private readonly ILog log = Log.Create("SetConfiguration");
        private readonly IClientRegistryAccessor registryAccessor;
        private readonly System.Func<ISetConfigurationDialogViewModel> setConfigurationDialogViewModelProvider;

        public SetConfigurationService(
            IViewService viewService,
            IClientRegistryAccessor registryAccessor,
            System.Func<ISetConfigurationDialogViewModel> setConfigurationDialogViewModelProvider,
            ISetConfigurationFacade setConfigurationFacade)
        {
            this.viewService = viewService;
            this.registryAccessor = registryAccessor;
            this.setConfigurationDialogViewModelProvider = setConfigurationDialogViewModelProvider;
            this.setConfigurationFacade = setConfigurationFacade;
        }

        /// <summary>
        /// Both dialogs must be accepted before anything is sent. If either one is cancelled, an
        /// already completed task is returned.
        /// </summary>
        public Task GetAndPerformVapixCommandAsync(IReadOnlyList<IdDto> devices, IViewModelBase owner)
        {
            if (ShowSetConfigurationInfoDialog(owner))
            {
                if (ShowSetConfigurationDialog(owner, out var userInput))
                {
                    return PerformVapixCommandAsync(devices, owner, userInput);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores an arbitrary non-null value under the key. From then on,
        /// CheckSetConfigurationInfoKey returns true and the info dialog is skipped.
        /// </summary>
        public void CreateSetConfigurationInfoKey()
        {
            registryAccessor.TrySet<string>(HideSetConfigurationInfoKey, "set");
        }

        private async Task PerformVapixCommandAsync(IReadOnlyList<IdDto> devices, IViewModelBase owner, UserInput userData)
        {
            log.Debug("Creating Set configuration job");
            // The conversion accepts only Post and Get. Any other method value throws here, before
            // the job is started.
            var setConfigurationData =
                new SetConfigurationDataDto(userData.DevicePath, Converter.ToHttpRequestMethodDto(userData.HttpRequestMethod), userData.Content, userData.ContentType);

            try
            {
                // The call is given CancellationToken.None, so the job start cannot be cancelled
                // from this flow.
                await setConfigurationFacade.StartSetConfigurationJobAsync(devices, setConfigurationData, CancellationToken.None);
            }
            catch (ServerConcurrencyException exception)
            {
                LogAndShowErrorMessage(owner, exception);
            }
            catch (CommunicationException exception)
            {
                LogAndShowErrorMessage(owner, exception);
            }
        }

        /// <summary>
        /// Returns true only when the dialog is accepted. In that case result holds a snapshot of
        /// the view model's values; otherwise result is null.
        /// </summary>
        private bool ShowSetConfigurationDialog(IViewModelBase owner, out UserInput result)
        {
            Telemetry.Event(TelemetryCategory.DeviceSetConfiguration, "SetConfigurationShowWindow");

            var dialogViewModel = setConfigurationDialogViewModelProvider();

            var showDialog = viewService.ShowDialog<SetConfigurationDialog>(owner, dialogViewModel);
            // ShowDialog yields a nullable bool. A false or null result is treated as a cancel.
            if (showDialog == true)
            {
                // Telemetry records the path, the method and the content type, but never the
                // request body.
                TelemetryAtSend(dialogViewModel.DevicePath, dialogViewModel.HttpRequestMethod, dialogViewModel.ContentType);
                result = new UserInput(dialogViewModel.DevicePath, dialogViewModel.HttpRequestMethod, dialogViewModel.Content, dialogViewModel.ContentType);
                return true;
            }

            result = null;
            return false;
        }

        private static void TelemetryAtSend(string devicePath, HttpRequestMethod httpRequestMethod, string contentType)
        {
            var param = new Dictionary<string, string>
            {
                { "devicePath", LimitStringLength(devicePath) },
                { "httpRequestMethod", httpRequestMethod.ToString() },
                { "ContentType", LimitStringLength(contentType) }
            };

            Telemetry.EventDynamicKey(TelemetryCategory.DeviceSetConfiguration, "SetConfigurationSend", param);
        }

        /// <summary>
        /// Cuts telemetry strings to at most 150 characters and passes null through unchanged. For
        /// example, a 200-character path is sent as its first 150 characters.
        /// </summary>
        private static string LimitStringLength(string s)
        {
            const int limits = 150;

            if (s == null)
            {
                return null;
            }

            return s.Length > limits ? s.Substring(0, limits) : s;
        }

        private bool ShowSetConfigurationInfoDialog(IViewModelBase owner)
        {
            // Once the registry key exists, the info dialog is never shown and the flow moves
            // straight to the input dialog.
            if (CheckSetConfigurationInfoKey())
            {
                return true;
            }

            var viewModel = new SetConfigurationInfoDialogViewModel();
            
            var dialogResult = viewService.ShowDialog<SetConfigurationInfoDialog>(owner, viewModel);
            if (dialogResult == true)
            {
                // The do-not-show-again choice is saved only when the dialog is accepted.
                // Cancelling with the box ticked leaves the dialog in place for next time.
                if (viewModel.DoNotShowAgain)
                {
                    CreateSetConfigurationInfoKey();
                }

                return true;
            }

            return false;
        }

        private void LogAndShowErrorMessage(IViewModelBase owner, System.Exception e)
        {
            Log.Warn("Could not contact server {0}", e);
            viewService.ShowMessageBox(
                owner,
                Properties.Resources.Set_Configuration_Failed,
                Properties.Resources.Set_Configuration_Title,
                MessageBoxButtonCM.OK,
                MessageBoxImageCM.Hand);
        }

        private bool CheckSetConfigurationInfoKey()
        {
            // The result of TryGet is ignored. The out value stays null when the key is absent,
            // which makes this method return false.
            registryAccessor.TryGet(HideSetConfigurationInfoKey, out string keyExists);
            return keyExists != null;
        }

        /// <summary>
        /// Snapshot of the input dialog's values taken after it is accepted. DevicePath is checked
        /// by RequiresNotNull, while the method, body and content type are stored as given.
        /// </summary>
        private class UserInput
        {
            public UserInput(string devicePath, HttpRequestMethod httpRequestMethod, string content, string contentType)
            {
                Telvonex.Core.Contracts.Parameter.RequiresNotNull(devicePath);

                DevicePath = devicePath;
                HttpRequestMethod = httpRequestMethod;
                Content = content;
                ContentType = contentType;
            }

            public string DevicePath { get; }

            public HttpRequestMethod HttpRequestMethod { get; }

            public string Content { get; }

            public string ContentType { get; }
        }
    }
}
