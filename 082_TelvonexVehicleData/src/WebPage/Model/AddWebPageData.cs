/*
 * Holds the fields sent to add a web page as a positional record. Each constructor parameter
 * initialises an explicitly declared init-only property carrying a JsonProperty name, so
 * Newtonsoft.Json writes and reads the keys given there rather than the C# names.
 */
using Telvonex.Vehicle.Data.Common.Model;

using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.WebPage.Model
{
    internal record AddWebPageData(LanguageContainer WebPageNames,
                                    string Key,
                                    string Uri,
                                    string PluginId,
                                    string HelpTopicId,
                                    LanguageContainer ToolTips,
                                    string Type,
                                    LanguageContainer WebPageGroupNames,
                                    string UserPermission,
                                    string ProductionStatus,
                                    Icon Icon)
    {
        /// <summary>
        /// Declaring the property explicitly, initialised from the parameter, is what lets the
        /// attribute attach; the JSON key here is "names", not "webPageNames".
        /// </summary>
        [JsonProperty("names")] public LanguageContainer WebPageNames { get; init; } = WebPageNames;
        [JsonProperty("key")] public string Key { get; init; } = Key;
        [JsonProperty("uri")] public string Uri { get; init; } = Uri;
        [JsonProperty("pluginId")] public string PluginId { get; init; } = PluginId;
        [JsonProperty("helpTopicId")] public string HelpTopicId { get; init; } = HelpTopicId;
        /// <summary>
        /// Tooltips are held per language like the names, in a LanguageContainer.
        /// </summary>
        [JsonProperty("toolTips")] public LanguageContainer ToolTips { get; init; } = ToolTips;
        [JsonProperty("type")] public string Type { get; init; } = Type;

        /// <summary>
        /// Maps WebPageGroupNames to the shorter JSON key "groupNames".
        /// </summary>
        [JsonProperty("groupNames")]
        public LanguageContainer WebPageGroupNames { get; init; } = WebPageGroupNames;
        [JsonProperty("userPermission")] public string UserPermission { get; init; } = UserPermission;

        [JsonProperty("productionStatus")]
        public string ProductionStatus { get; init; } = ProductionStatus;
        [JsonProperty("icon")] public Icon Icon { get; init; } = Icon;
    }
}
