/*
 * View model for a dialog that shows a camera's motion settings web page through a proxy endpoint.
 * The constructor builds the browser view model, opens a proxy endpoint for the device, gives the
 * request editor the endpoint's address and authorization key, and then loads the scenario page
 * relative to that address. Loading and unloading register and unregister the owning window with
 * the keyboard service.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm;
using JetBrains.Annotations;
using Client.Application.Hotkey;
using Client.Common.UI;
using Client.Common.UI.Controls.Web;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.WebProxy;
using CA.Core.WebProxy.ProxyEndpointListener;
using Client.Configuration.Rules;
using Client.DeviceWeb;
using Client.Properties;

namespace Client.Configuration.ClientPage.Private.Acs.MotionSettings
{
    [UsedImplicitly]
    internal sealed class MotionSettingsWebViewModel : DialogViewModelBase, IMotionSettingsWebViewModel
    {
        private readonly IKeyboardService keyboardService;

        public MotionSettingsWebViewModel([NotNull] MotionSettingsWebParameters parameters, Func<IRequestEditor, LocalStorageSettings, IWebBrowserViewModel> browserViewModelProvider,
                                          IWebBrowserEndpointService webBrowserEndpointService, IDeviceWebRequestEditor requestEditor, IKeyboardService keyboardService)
        {
            this.keyboardService = keyboardService;
            Title = string.Format(CultureInfo.InvariantCulture, Resources.MotionSettingsDialog_Title, parameters.CameraName);

            var config = new WebBrowserEndpointConfig
            {
                DeviceId = parameters.WebDeviceId,
                Uri = parameters.BaseWebUri,
                ServerId = parameters.ServerId
            };

            var localStorageSettings = new LocalStorageSettings
            {
                IsSetThemeEnabled = true,
                IsSetLanguageEnabled = true
            };

            WebBrowserViewModel = browserViewModelProvider(requestEditor, localStorageSettings);

            var endpointId = webBrowserEndpointService.OpenEndpoint(config);

            // Construction fails if the endpoint is not a proxy endpoint or its address is not an
            // absolute URI, because both are needed to build the page address below.
            if (!(webBrowserEndpointService.GetEndpoint(endpointId) is IProxyEndpoint endpoint && Uri.TryCreate(endpoint.Address, UriKind.Absolute, out var baseAddress)))
            {
                throw new InvalidOperationException($"Could not get proxy for device id {parameters.WebDeviceId} on server id {parameters.ServerId}");
            }

            // This is the same request editor instance that was handed to the browser view model
            // factory above. Its endpoint and key are filled in only now, once the proxy is known.
            requestEditor.EndpointUri = baseAddress;
            requestEditor.AuthorizationKey = endpoint.AuthorizationKey;

            var uriToOpen = new Uri(baseAddress, parameters.RelativeScenarioUri);

            WebBrowserViewModel.Address = uriToOpen.ToString();
        }

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public string Title { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            keyboardService.RegisterWindow(View.FindOwner());
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            keyboardService.UnregisterWindow(View.FindOwner());
        }
    }
}
