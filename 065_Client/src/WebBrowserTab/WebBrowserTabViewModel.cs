/*
 * Presents one WebPageModel as a tab that hosts a browser view model. The constructor points the
 * browser at the page's absolute URI and names the tab after the page title. The beta flag and
 * help topic are read from the page on each access, and GetTabInfo adds the page's database id to
 * the base tab info.
 */
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.UI.Controls.Web;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;

namespace Client.WebBrowserTab
{
    public class WebBrowserTabViewModel : TabViewModelBase
    {
        private readonly WebPageModel webPage;

        public WebBrowserTabViewModel(IWebBrowserViewModel webBrowserViewModel, WebPageModel webPage)
        {
            this.webPage = webPage;
            WebBrowserViewModel = webBrowserViewModel;
            // AbsoluteUri throws InvalidOperationException if WebPageUri is relative.
            WebBrowserViewModel.Address = this.webPage.WebPageUri.AbsoluteUri;
            Name = this.webPage.Title;
            TabIconTemplateKey = IconKeys.ColorPickerIconTemplate;
        }

        public override bool IsBeta => webPage.IsBeta;

        public override TabIdentifier Identifier => TabIdentifier.WebPage;

        public override string HelpTopic => webPage.HelpTopic;

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public override TabInfo GetTabInfo()
        {
            var tabInfo = base.GetTabInfo();
            // Only the DatabaseId part of the WebPageId is stored; its server part is not.
            tabInfo.WebPageId = webPage.WebPageId.DatabaseId;
            return tabInfo;
        }
    }
}
