/*
 * Exposes one cached plugin web page as an item in the configuration list. Title, tooltip and
 * production status go to the base class. The help topic, group, key, server, order and automation
 * id are read from the model given at construction. UpdateFrom can change the title, status,
 * tooltip and page id later, and then raises an icon change. Opening the item sends a navigation
 * telemetry event.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.Telemetering;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.Telemetering;
using Client.Common.Web;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.WebPage
{
    public class PluginWebPageConfigurationViewModel : ConfigurationItemBase
    {
        private readonly PluginWebPageModel pluginWebPageModel;
        /// <summary>
        /// Category value sent with the telemetry event, so this event can be told apart from the
        /// tab version.
        /// </summary>
        private const string ConfigurationItem = "ConfigurationItem";

        /// <summary>
        /// webPageViewModelProvider is called once, with the first model. Later UpdateFrom calls do
        /// not rebuild WebPageViewModel.
        /// </summary>
        public PluginWebPageConfigurationViewModel(
            PluginWebPageModel pluginWebPageModel,
            Func<PluginWebPageModel, IPluginWebPageViewModel> webPageViewModelProvider)
           : base(pluginWebPageModel.Title, pluginWebPageModel.ToolTip, pluginWebPageModel.ProductionStatus)
        {
            this.pluginWebPageModel = pluginWebPageModel;
            WebPageId = pluginWebPageModel.Id;

            WebPageViewModel = webPageViewModelProvider.Invoke(pluginWebPageModel);
        }

        /// <summary>
        /// This reads the readonly construction-time model, so UpdateFrom does not change it. The
        /// refresh service instead replaces the entry when the server changes.
        /// </summary>
        public ServerId ServerId => pluginWebPageModel.ServerId;

        public override string HelpTopic => pluginWebPageModel.HelpTopic;

        public override string AutomationId => pluginWebPageModel.AutomationId;

        public override string TelemetryName
        {
            get
            {
                // A null, empty or whitespace plugin id falls back to the shared plugin page
                // telemetry name.
                if (!string.IsNullOrWhiteSpace(pluginWebPageModel.PluginId))
                {
                    return pluginWebPageModel.PluginId;
                }
                return UserInteractionTelemetryResources.PluginWebPage;
            }
        }

        public override string Group => pluginWebPageModel.Group;

        /// <summary>
        /// The key is built from the server and the changeable WebPageId. After UpdateFrom changes
        /// the id, the key changes too, and RefreshIcon tells bindings about it.
        /// </summary>
        public override string IconTemplateKey => WebPageHelper.GetIconTemplateKey(pluginWebPageModel.ServerId, WebPageId);

        public override ConfigureItemId NavigationId => ConfigureItemId.WebPageConfiguration;

        public override int WebPageOrderId => pluginWebPageModel.DisplayOrder;

        public IPluginWebPageViewModel WebPageViewModel { get; }

        public int? WebPageId { get; set; }

        public Guid WebPageKey => pluginWebPageModel.WebPageKey;

        public override void OnNavigatedTo(bool initial)
        {
            base.OnNavigatedTo(initial);

            SendTelemetry();
        }

        /// <summary>
        /// Returns true for every permission set, so this item is never hidden by permission
        /// checks.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return true;
        }

        /// <summary>
        /// Only these four values are copied. The stored model stays the one given at construction.
        /// </summary>
        public void UpdateFrom(PluginWebPageModel pluginWebPage)
        {
            Title = pluginWebPage.Title;
            ProductionStatus = pluginWebPage.ProductionStatus;
            ToolTip = pluginWebPage.ToolTip;
            WebPageId = pluginWebPage.Id;
            RefreshIcon();
        }

        public void RefreshIcon()
        {
            Log.Trace($"Refreshing icon for plugin {Group} : {Title}, iconTemplateKey: {IconTemplateKey}");
            // Raising the change makes bindings read IconTemplateKey again, even when the key text
            // is unchanged. This lets newly cached icons show.
            OnPropertyChanged(nameof(IconTemplateKey));
        }

        private void SendTelemetry()
        {
            // The page is identified by its key and the path of its URI. The scheme, host and
            // query are left out.
            var properties = new Dictionary<TelemetryProperty, string>
            {
                { TelemetryProperty.Category, ConfigurationItem },
                { TelemetryProperty.Id, WebPageKey.ToString() },
                { TelemetryProperty.PluginPage, pluginWebPageModel.WebPageUri.AbsolutePath }
            };
            Telemetry.Event(TelemetryCategory.NavigateTo, "WebPageOpened", properties);
        }
    }
}
