/*
 * Represents one component web page as an entry in the configuration tab, built from a cached page
 * model. Key, server, group, help topic, display order and icon inputs are read live from the
 * model stored at construction. Title, tooltip, production status and web page id are copied out,
 * and UpdateFrom replaces them. Navigating to the entry sends a telemetry event.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Telemetering;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.Core.Logging;
using Client.Common.Web;
using CA.Core.Telemetering;

namespace Client.Configuration.WebPage
{
    public class ComponentWebPageConfigurationViewModel : ConfigurationItemBase
    {
        private const string ConfigurationItem = "ConfigurationItem";
        private readonly ComponentWebPageModel componentWebPageModel;
        /// <summary>
        /// The web page view model is created once in the constructor, and UpdateFrom does not
        /// replace it.
        /// </summary>
        public IComponentWebPageViewModel WebPageViewModel { get; }
        public int? WebPageId { get; set; }
        /// <summary>
        /// The key and ServerId come from the stored model, which UpdateFrom never swaps, so they
        /// stay fixed for the item's lifetime and can be used to match it against cached pages.
        /// </summary>
        public Guid WebPageKey => componentWebPageModel.WebPageKey;

        public ComponentWebPageConfigurationViewModel(ComponentWebPageModel componentWebPageModel,
            Func<ComponentWebPageModel, IComponentWebPageViewModel> webPageViewModelProvider) :
            base(componentWebPageModel.Title,
                componentWebPageModel.ToolTip,
                componentWebPageModel.ProductionStatus)
        {
            this.componentWebPageModel = componentWebPageModel;
            WebPageId = componentWebPageModel.Id;
            WebPageViewModel = webPageViewModelProvider(componentWebPageModel);
        }

        public ServerId ServerId => componentWebPageModel.ServerId;

        public override string HelpTopic => componentWebPageModel.HelpTopic;
        public override string AutomationId => componentWebPageModel.AutomationId;

        /// <summary>
        /// If ComponentId is null, empty or whitespace, the name falls back to the generic
        /// component web page resource.
        /// </summary>
        public override string TelemetryName =>
            string.IsNullOrWhiteSpace(componentWebPageModel.ComponentId)
                ? UserInteractionTelemetryResources.ComponentWebPage
                : componentWebPageModel.ComponentId;

        public override string Group => componentWebPageModel.Group;

        /// <summary>
        /// The key is recomputed on every read from the server and the current WebPageId, so a new
        /// id from UpdateFrom yields a new key once the change is raised.
        /// </summary>
        public override string IconTemplateKey =>
            WebPageHelper.GetIconTemplateKey(componentWebPageModel.ServerId, WebPageId);

        public override ConfigureItemId NavigationId => ConfigureItemId.WebPageConfiguration;
        public override int WebPageOrderId => componentWebPageModel.DisplayOrder;

        /// <summary>
        /// Telemetry is sent on every navigation, initial or not, after the base handling.
        /// </summary>
        public override void OnNavigatedTo(bool initial)
        {
            base.OnNavigatedTo(initial);
            SendTelemetry();
        }

        /// <summary>
        /// Any permissions grant access to this entry.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions) => true;

        /// <summary>
        /// Only these four values are refreshed, while Group, HelpTopic, DisplayOrder and the other
        /// values still come from the model given at construction.
        /// </summary>
        public void UpdateFrom(ComponentWebPageModel componentWebPage)
        {
            Title = componentWebPage.Title;
            ProductionStatus = componentWebPage.ProductionStatus;
            ToolTip = componentWebPage.ToolTip;
            WebPageId = componentWebPage.Id;
            RefreshIcon();
        }

        public void RefreshIcon()
        {
            Log.Trace($"Refreshing icon for component {Group} : {Title}, iconTemplateKey: {IconTemplateKey}");
            // Only the IconTemplateKey change is raised here.
            OnPropertyChanged(nameof(IconTemplateKey));
        }

        private void SendTelemetry()
        {
            // AbsolutePath sends only the path of the page URI, without its host or query.
            var properties = new TelemetryProperties
            {
                {TelemetryProperty.ConfigurationItem, ConfigurationItem},
                {TelemetryProperty.ComponentWebPageKey, WebPageKey.ToString()},
                {TelemetryProperty.ComponentWebPageOpened, componentWebPageModel.WebPageUri.AbsolutePath}
            };
            Telemetry.Event(TelemetryCategory.WebPage, "WebPageOpened", properties);
        }
    }
}
