using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Primitives;

namespace Lannetor.Component.Config.Localization;

public class MappingRequestCultureProvider:RequestCultureProvider
{
    // Create a dictionary to map old culture codes to new ones
    private readonly Dictionary<string, string> customCultureMapping = new Dictionary<string, string>()
    {
        { "pt", "pt-BR" },
        { "zh", "zh-Hans" },
        { "zh-TW", "zh-Hant" }
    };
    /// <summary>
    /// Only the three legacy codes are handled. Any other value, including a missing culture
    /// parameter, returns null so the next provider decides.
    /// </summary>
    public override Task<ProviderCultureResult?> DetermineProviderCultureResult(HttpContext httpContext)
    {
        // Get the culture from the query string
        var cultureCookie = httpContext.Request.Query["culture"].ToString();

        // Check if the culture is in the custom mapping
        var found = customCultureMapping.TryGetValue(cultureCookie, out var result);
        if (!found)
            return Task.FromResult<ProviderCultureResult?>(null);

        // Culture and UI culture both get the mapped code.
        return Task.FromResult<ProviderCultureResult?>(new ProviderCultureResult(result, result));
    }
}
