/*
 * Holds one WebPageId, which Newtonsoft.Json reads and writes under the JSON key "WebPageId".
 */
using System.Reflection.Metadata.Ecma335;
using Newtonsoft.Json; 



namespace Telvonex.Vehicle.Data.WebPage.Model;

internal record  AddWebPageResponse
{
    [JsonProperty("WebPageId")]
    public WebPageId WebPageId { get; init; }
}
