/*
 * Wraps RemoveWebPageData in an object under the camel-case JSON key "removeWebPageRequest".
 */
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json; 



namespace Telvonex.Vehicle.Data.WebPage.Model;


internal record RemoveWebPageRequest(
    [property: JsonProperty("removeWebPageRequest")]
    RemoveWebPageData RemoveWebPageData)
{ }
