/*
 * Registers four settings types with the options system. Each is bound from the configuration
 * section named after its type and checked by a matching IValidateOptions singleton.
 * ValidateOnStart makes a failing validator stop host startup instead of failing on first use.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.AppConfiguration.Validation;

namespace NatsAdmin.AppConfiguration;

internal static class ServiceCollectionExtensions
{
	public static IServiceCollection AddApplicationConfigurationOptionValidators(this IServiceCollection serviceCollection, IConfiguration configuration)
	{
		// The section comes from nameof, so the port key resolves as
		// AcsEnvironment:ACS_NATS_BROKER_PORT. Renaming the type changes the section it reads.
		serviceCollection.AddOptions<AcsEnvironment>()
			.Bind(configuration.GetSection(nameof(AcsEnvironment)))
			.ValidateOnStart();
		serviceCollection.AddSingleton<IValidateOptions<AcsEnvironment>, AcsEnvironmentValidation>();
		
		serviceCollection.AddOptions<TelemetryAppSettings>()
			.Bind(configuration.GetSection(nameof(TelemetryAppSettings)))
			.ValidateOnStart();
		serviceCollection.AddSingleton<IValidateOptions<TelemetryAppSettings>, TelemetryAppSettingsValidation>();
		
		serviceCollection.AddOptions<NatsAppSettings>()
			.Bind(configuration.GetSection(nameof(NatsAppSettings)))
			.ValidateOnStart();
		serviceCollection.AddSingleton<IValidateOptions<NatsAppSettings>, NatsAppSettingsValidation>();
		
		serviceCollection.AddOptions<AcsRegistry>()
			.Bind(configuration.GetSection(nameof(AcsRegistry)))
			.ValidateOnStart();
		serviceCollection.AddSingleton<IValidateOptions<AcsRegistry>, AcsRegistryValidation>();

		return serviceCollection;
	}
}
