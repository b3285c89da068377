/*
 * Holds the component's active language code and applies the server's language as the process-wide
 * default UI culture. ConfigureServerLanguageAsync resolves a language client from a new DI scope,
 * asks the server for its language, checks it against the supported cultures, then sets both the
 * culture and the stored code. Any failure on that path resets both to the English default, logs
 * the error and reports it to telemetry. GetLanguageCode returns the stored code, which stays "en"
 * until a configuration call succeeds.
 */
using Lannetor.Component.Clients.Acs;
using Microsoft.Extensions.Hosting;
using Lannetor.Component.Config.Localization;
using System.Globalization;
using Lannetor.Component.Core.Language.Clients;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Core.Language.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Core.Language.Services;

public class LanguageService : ILanguageService
{
    private readonly IServiceProvider serviceProvider;
    private readonly ITelemetryService telemetry;
    private readonly ILogger<LanguageService> logger;
    private string languageCode;

    public LanguageService(IServiceProvider serviceProvider ,ITelemetryService telemetryService, ILogger<LanguageService> logger)
    {
        this.serviceProvider = serviceProvider;
        this.telemetry = telemetryService;
        this.logger = logger;
        this.languageCode = "en";
    }


    public async Task ConfigureServerLanguageAsync(CancellationToken ct)
    {
        try
        {
            // Resolving through a scope allows the client to be registered with a scoped lifetime.
            var scope = serviceProvider.CreateScope();
            var languageClient = scope.ServiceProvider.GetService<ILanguageClient>();
            // Without a registered client the method returns early, leaving the culture and stored
            // code unchanged.
            if (languageClient is null)
            {
                logger.LogWarning("The language client is not available yet. Using default language code: en");
                return;
            }
            var serverLanguage = await languageClient.GetServerLanguageCodeAsync(ct);
            logger.LogInformation($"Configured server language code: {{LanguageCode}}", serverLanguage.Language);
            // Names are compared with case-sensitive ordinal equality, so only an exact match
            // passes; otherwise the throw lands in the catch below.
            if (!LocalizationConstants.SupportedCultures.Contains(c => c.Name == serverLanguage.Language))
            {
                throw new CultureNotSupportedException($"The server language code is not supported: {serverLanguage.Language}");
            }
            CultureInfo.DefaultThreadCurrentUICulture = LocalizationConstants.GetCultureOrDefault(serverLanguage.Language);
            languageCode = serverLanguage.Language;
        }
        catch (Exception e)
        {
            CultureInfo.DefaultThreadCurrentUICulture = LocalizationConstants.DefaultCulture;
            languageCode = "en";
            logger.LogError(e, "Could not get server language code.");
            telemetry.SendException(TelemetryCategory.System, e);
        }
    }

    public string GetLanguageCode()
    {
        return languageCode;
    }
}
