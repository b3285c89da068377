/*
 * Describes one web page for Newtonsoft.Json: its id, key, icon, and language containers for
 * names, tooltips and group names.
 */
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json; 


namespace Telvonex.Vehicle.Data.WebPage.Model;

internal record GetWebPageData
{
    [JsonProperty("WebPageId")]
    public WebPageId WebPageId { get; init; }
    /// <summary>
    /// The JSON keys "Names" and "GroupNames" differ from their property names, and the attribute
    /// sets the key.
    /// </summary>
    [JsonProperty("Names")]
    public LanguageContainer WebPageNames { get; init; }
    [JsonProperty("Key")]
    public string Key { get; init; }
    [JsonProperty("ToolTips")]
    public LanguageContainer ToolTips { get; init; }
    [JsonProperty("GroupNames")]
    public LanguageContainer WebPageGroupNames { get; init; }
    [JsonProperty("Icon")]
    public Icon Icon { get; init; }
}
