/*
 * Wraps one WebPageId, and the property-targeted attribute sets its JSON key.
 */
using Newtonsoft.Json; 

namespace Telvonex.Vehicle.Data.WebPage.Model;

internal record RemoveWebPageData(
    [property: JsonProperty("WebPageId")]
    WebPageId WebPageId)
{ }
