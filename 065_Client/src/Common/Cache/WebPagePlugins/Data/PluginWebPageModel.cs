/*
 * Holds one plugin web page's data for a server as a DatabaseModel, built with a null second base
 * argument. All properties except PluginId are stored through the base class Get and Set; PluginId
 * is a plain auto-property. UpdateObject copies every field from another PluginWebPageModel into
 * this instance.
 */
namespace Client.Common.Cache.WebPagePlugins.Data
{
    using System;

    using Telvonex.ClientCommunication.Servers;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.WebPages.Dtos;

    public class PluginWebPageModel : DatabaseModel
    {
        public PluginWebPageModel(
            string pluginId,
            int id,
            ServerId serverId,
            Guid webPageKey,
            Uri webPageUri,
            string helpTopic,
            string automationId,
            string title,
            string toolTip,
            string group,
            int displayOrder,
            ProductionStatus productionStatus,
            WebPageIcon icon,
            PresentationPlace presentationPlace) : base(id, null, serverId)
        {
            PluginId = pluginId;

            WebPageKey = webPageKey;
            WebPageUri = webPageUri;
            HelpTopic = helpTopic;
            AutomationId = automationId;
            Title = title;
            ToolTip = toolTip;
            Group = group;
            DisplayOrder = displayOrder;
            ProductionStatus = productionStatus;
            Icon = icon;
            PresentationPlace = presentationPlace;
        }

        /// <summary>
        /// Set directly rather than through the base Set used by the other properties.
        /// </summary>
        public string PluginId { get; private set; }

        /// <summary>
        /// The view model matches cache entries by this key together with a server id.
        /// </summary>
        public Guid WebPageKey
        {
            get => Get<Guid>();
            private set => Set(value);
        }

        /// <summary>
        /// Its path, query and fragment are appended to the proxy endpoint address when the page is
        /// shown.
        /// </summary>
        public Uri WebPageUri
        {
            get => Get<Uri>();
            private set => Set(value);
        }

        public PresentationPlace PresentationPlace
        {
            get => Get<PresentationPlace>();
            private set => Set(value);
        }

        public string HelpTopic
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string AutomationId
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Title
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ToolTip
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Group
        {
            get => Get<string>();
            private set => Set(value);
        }

        public int DisplayOrder
        {
            get => Get<int>();
            private set => Set(value);
        }

        public ProductionStatus ProductionStatus
        {
            get => Get<ProductionStatus>();
            private set => Set(value);
        }

        public WebPageIcon Icon
        {
            get => Get<WebPageIcon>();
            private set => Set(value);
        }

        /// <summary>
        /// Runs the base update first and returns its result. When the source is not a
        /// PluginWebPageModel, it returns false after the base update has already run, without
        /// copying any fields.
        /// </summary>
        protected override bool UpdateObject(
            DatabaseModel model,
            object parameter)
        {
            bool res = base.UpdateObject(
                model,
                parameter);

            if (model is not PluginWebPageModel pluginWebPageModel)
            {
                return false;
            }

            // Fields are copied whatever the base update returned, so a false result from the base
            // still leaves this instance holding the source's values.
            PluginId = pluginWebPageModel.PluginId;
            AutomationId = pluginWebPageModel.AutomationId;
            DisplayOrder = pluginWebPageModel.DisplayOrder;
            Group = pluginWebPageModel.Group;
            HelpTopic = pluginWebPageModel.HelpTopic;
            ProductionStatus = pluginWebPageModel.ProductionStatus;
            Icon = pluginWebPageModel.Icon;
            PresentationPlace = pluginWebPageModel.PresentationPlace;
            Title = pluginWebPageModel.Title;
            ToolTip = pluginWebPageModel.ToolTip;
            WebPageKey = pluginWebPageModel.WebPageKey;
            WebPageUri = pluginWebPageModel.WebPageUri;

            return res;
        }
    }
}
