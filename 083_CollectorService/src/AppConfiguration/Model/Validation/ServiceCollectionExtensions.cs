using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace CollectorService.AppConfiguration.Model.Validation;

/// <summary>
/// Holds <see cref="IServiceCollection"/> extension methods relating to <see cref="IValidateOptions{TOptions}"/>.
/// </summary>
internal static class ServiceCollectionExtensions
{
    /// <summary>
    ///     Adds the <see cref="IValidateOptions{TOptions}"/> instance for each relevant application setting to the <see cref="IServiceProvider"/>.
    ///     Also makes sure options are validated when the host starts up.
    /// </summary>
    /// <param name="serviceCollection"> The service-collection to add the instances to.</param>
    /// <param name="configuration">The configuration to fetch bind the options from.</param>
    /// <returns>The input <paramref name="serviceCollection" />.</returns>
    public static IServiceCollection AddApplicationConfigurationOptionValidators(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        // Each options type is bound to the configuration section named after the type, so
        // renaming a class silently changes which section it reads.
        serviceCollection.AddOptions<AcsEnvironment>().Bind(configuration.GetSection(nameof(AcsEnvironment))).ValidateOnStart();
        // The validator must be registered as IValidateOptions for the same options type, or
        // binding succeeds but nothing validates it.
        serviceCollection.AddSingleton<IValidateOptions<AcsEnvironment>, AcsEnvironmentValidation>();

        serviceCollection.AddOptions<TelemetryAppSettings>().Bind(configuration.GetSection(nameof(TelemetryAppSettings))).ValidateOnStart();
        serviceCollection.AddSingleton<IValidateOptions<TelemetryAppSettings>, TelemetryAppSettingsValidation>();

        serviceCollection.AddOptions<AcsRegistry>().Bind(configuration.GetSection(nameof(AcsRegistry))).ValidateOnStart();
        serviceCollection.AddSingleton<IValidateOptions<AcsRegistry>, AcsRegistryValidation>();

        // Any new settings model needs both a Bind with ValidateOnStart and a matching validator
        // registration here.
        serviceCollection.AddOptions<MetricsSettings>().Bind(configuration.GetSection(nameof(MetricsSettings))).ValidateOnStart();
        serviceCollection.AddSingleton<IValidateOptions<MetricsSettings>, MetricsSettingsValidation>();

        return serviceCollection;
    }
}
