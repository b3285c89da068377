using Client.Common.Telemetering;
using Client.Common.UI.Controls.Web;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;

namespace Client.WebTab
{
    /// <summary>
    /// Tab that shows one web address (a page the client links to) in an embedded browser.
    /// </summary>
    public class WebTabViewModel : TabViewModelBase
    {
        public WebTabViewModel(IWebBrowserViewModel webBrowserViewModel, string address)
        {
            WebBrowserViewModel = webBrowserViewModel;
            // The browser starts loading when its address is set.
            WebBrowserViewModel.Address = address;
            IconTemplateKey = IconKeys.WebViewIconTemplate;
        }

        public override TabIdentifier Identifier => TabIdentifier.WebPage;

        public override string TelemetryName => UserInteractionTelemetryResources.WebPage;

        public override string AutomationId => "web_page";

        public override string HelpTopic => null;

        public IWebBrowserViewModel WebBrowserViewModel { get; }
    }
}
