using Lannetor.Component.Config.Localization;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Localization;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Configures request localization, string localization, and JSON localization services.
/// </summary>
public static class LocalizationsRegistrator
{
    public static IServiceCollection ConfigureLocalization(
        this IServiceCollection services)
    {
        // For C# commonStringsProvider
        services.AddLocalization(properties => { properties.ResourcesPath = "Properties/Translations"; });

        // For localizing API response messages
        services.Configure<RequestLocalizationOptions>(options =>
        {
            options.DefaultRequestCulture = new RequestCulture("en");
            options.SupportedCultures = LocalizationConstants.SupportedCultures;
            options.SupportedUICultures = LocalizationConstants.SupportedCultures;
            // Index 1 places this after the query-string provider and before the cookie and
            // Accept-Language providers. The first provider that returns a culture wins.
            options.RequestCultureProviders.Insert(1, new MappingRequestCultureProvider());
        });
        
        // For localizing JSON for the UI
        services.AddSingleton<IStringLocalizer>(provider => 
        {
            var factory = provider.GetRequiredService<IStringLocalizerFactory>();
            // This shared localizer reads the "Localization" resources from the "Lannetor.Component"
            // assembly.
            return factory.Create("Localization", "Lannetor.Component");
        });
       
        return services;
    }
}
