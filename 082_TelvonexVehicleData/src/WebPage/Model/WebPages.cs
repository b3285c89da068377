/*
 * Holds a sequence of GetWebPageData, which Newtonsoft.Json writes as a JSON array under
 * "WebPages".
 */
using System.Collections;
using System.Collections.Generic;
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json; 

namespace Telvonex.Vehicle.Data.WebPage.Model;
internal record WebPages(
    [property: JsonProperty("WebPages")]
    IEnumerable<GetWebPageData> GetWebPageData)
{ }
