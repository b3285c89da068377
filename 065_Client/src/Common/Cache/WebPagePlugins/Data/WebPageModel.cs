using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Common.Cache.WebPagePlugins.Data
{
    /// <summary>
    /// Cached web page entry from a server; every property except PluginId raises change
    /// notification through Set.
    /// </summary>
    public class WebPageModel : DatabaseModel
    {
        public WebPageModel(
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
            bool isBeta,
            PresentationPlace presentationPlace) : 
                base(id, null, serverId)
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
            IsBeta = isBeta;
            PresentationPlace = presentationPlace;
        }

        /// <summary>
        /// Gets a string representing a certain plugin.
        /// </summary>
        public string PluginId { get; private set; }

        /// <summary>
        /// Gets a <see cref="WebPageModel"/>'s unique key.
        /// </summary>
        public Guid WebPageKey { get => Get<Guid>(); private set => Set(value); }

        /// <summary>
        /// Gets the web URI for a <see cref="WebPageModel"/>.
        /// </summary>
        public Uri WebPageUri { get => Get<Uri>(); private set => Set(value); }

        /// <summary>
        /// Gets the desired presentation place for a web page.
        /// </summary>
        public PresentationPlace PresentationPlace { get => Get<PresentationPlace>(); private set => Set(value); }

        /// <summary>
        /// Gets the help topic for the Web Page.
        /// </summary>
        public string HelpTopic { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// Gets the automation ID for the Web Page.
        /// </summary>
        public string AutomationId { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// Gets the title for the Web Page.
        /// </summary>
        public string Title { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// Gets the tool tip for the Web Page.
        /// </summary>
        public string ToolTip { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// Gets the group for the Web Page.
        /// </summary>
        public string Group { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// Gets the display order for the Web Page.
        /// </summary>
        public int DisplayOrder { get => Get<int>(); private set => Set(value); }

        /// <summary>
        /// Gets a value indicating whether the Web Page is a beta Web Page or not.
        /// </summary>
        public bool IsBeta { get => Get<bool>(); private set => Set(value); }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            // The base update runs first; its result is returned only when the model has the
            // matching type.
            var retVal = base.UpdateObject(model, parameter);
            var webPageModel = model as WebPageModel;
            if (webPageModel == null)
            {
                // A model of another type is reported as not updated.
                return false;
            }

            // PluginId is a plain auto-property, so this change raises no notification.
            PluginId = webPageModel.PluginId;

            AutomationId = webPageModel.AutomationId;
            DisplayOrder = webPageModel.DisplayOrder;
            Group = webPageModel.Group;
            HelpTopic = webPageModel.HelpTopic;
            IsBeta = webPageModel.IsBeta;
            PresentationPlace = webPageModel.PresentationPlace;
            Title = webPageModel.Title;
            ToolTip = webPageModel.ToolTip;
            // Key and URI are also copied, so an update can change which page this entry
            // identifies.
            WebPageKey = webPageModel.WebPageKey;
            WebPageUri = webPageModel.WebPageUri;

            return retVal;
        }
    }
}
