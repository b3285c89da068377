using System;
using System.Collections.Generic;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.Telemetering;
using Client.Configuration.Tab;
using CA.Core.Telemetering;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.WebPage
{
    /// <summary>
    /// View model for <see cref="WebPageConfigurationView"/>
    /// </summary>
    public class WebPageConfigurationViewModel : ConfigurationItemBase
    {
        /// <summary>
        /// Sent as the telemetry Type, telling this page opening apart from other ways of hosting
        /// the same web page.
        /// </summary>
        private const string ConfigurationItem = "ConfigurationItem";
        private readonly WebPageModel webPageModel;
 
        /// <summary>
        /// Initializes a new instance of the <see cref="WebPageConfigurationViewModel"/> class.
        /// </summary>
        public WebPageConfigurationViewModel(WebPageModel webPageModel, Func<WebPageModel, IWebPageViewModel> webPageViewModelProvider)
            : base(webPageModel.Title, webPageModel.ToolTip, webPageModel.IsBeta)
        {
            this.webPageModel = webPageModel;
            this.WebPageViewModel = webPageViewModelProvider(webPageModel);
        }

        /// <summary>
        /// Gets the web page tooltip help topic.
        /// </summary>
        public override string HelpTopic => this.webPageModel.HelpTopic;

        /// <summary>
        /// Gets the automation id.
        /// </summary>
        public override string AutomationId => this.webPageModel.AutomationId;

        /// <summary>
        /// Gets telemetry name.
        /// </summary>
        public override string TelemetryName => UserInteractionTelemetryResources.WebPage;

        /// <summary>
        /// Gets the group.
        /// </summary>
        public override string Group => this.webPageModel.Group;

        /// <summary>
        /// Gets the WebPage (icon) template.
        /// </summary>
        public override string IconTemplate => IconKeys.OpenedDoorIconTemplate;

        /// <summary>
        /// Gets order of WebPage item
        /// </summary>
        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.WebPageConfiguration;

        /// <summary>
        /// Gets order then by value of WebPage item
        /// </summary>
        public override int OrderThenBy => this.webPageModel.DisplayOrder;

        /// <summary>
        /// Gets the WebPageViewModel.
        /// </summary>
        public IWebPageViewModel WebPageViewModel { get; }

        public Guid WebPageKey => this.webPageModel.WebPageKey;

        /// <summary>
        /// Every navigation sends one telemetry event, including repeat visits, not only the
        /// initial one.
        /// </summary>
        public override void OnNavigatedTo(bool initial)
        {
            base.OnNavigatedTo(initial);
            this.SendTelemetry();
        }

        /// <summary>
        /// Web page items are shown to every user whatever their permissions; any access control is
        /// left to the page itself.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return true;
        }

        private void SendTelemetry()
        {
            var properties = new Dictionary<TelemetryProperty, string>
            { 
                { TelemetryProperty.Type, ConfigurationItem },
                { TelemetryProperty.WebPageKey, this.WebPageKey.ToString() },
                { TelemetryProperty.WebPagePath, this.webPageModel.WebPageUri.AbsolutePath }
            };

            // Only the path of WebPageUri is reported; the host and the query string are left out
            // of the event.
            Telemetry.Event(TelemetryCategory.WebPage,
                "WebPageOpened", properties, false, false, false);
        }
    }
}
