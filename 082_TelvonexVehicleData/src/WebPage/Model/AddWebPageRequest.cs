/*
 * Wraps the add-web-page data so its JSON sits under a single "addWebPageRequest" key.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.WebPage.Model
{
    internal record AddWebPageRequest(AddWebPageData AddWebPageData)
    {
        [JsonProperty("addWebPageRequest")] public AddWebPageData AddWebPageData { get; init; } = AddWebPageData;
    }
}
