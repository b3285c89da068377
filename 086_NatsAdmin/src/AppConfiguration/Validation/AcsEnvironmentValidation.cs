/*
 * Checks bound AcsEnvironment settings, logging each problem and returning every failure together
 * instead of stopping at the first.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.AppConfiguration.Validation;

internal class AcsEnvironmentValidation(ILogger<AcsEnvironmentValidation> logger) : IValidateOptions<AcsEnvironment>
{
	/// <summary>
	/// Marker for "nothing bound". Record equality compares all properties, so any single loaded
	/// key makes the options differ from it.
	/// </summary>
	private readonly AcsEnvironment notLoadedAcsEnvironment = new AcsEnvironment();
	
	public ValidateOptionsResult Validate(string? name, AcsEnvironment options)
    {
        logger.LogDebug("Validating ACS environment properties.");

        // When nothing binds, the three empty paths and two zero ports would give five messages.
        // This check replaces them with one clearer message.
        if (options == notLoadedAcsEnvironment)
        {
			const string message = "All ACS environment properties are missing.";
			logger.LogError("Invalid ACS environment properties: {Message}", message);
			return ValidateOptionsResult.Fail(message);
		}
		
		// Each helper returns null on success, so dropping nulls leaves only the failure messages.
		var validationFailureMessages = new[]
		{
			ValidationHelpers.ValidateNonEmptyString(options.AcsClientCertificatePath),			
			ValidationHelpers.ValidateNonEmptyString(options.AcsComponentDataPath),
			ValidationHelpers.ValidateNonEmptyString(options.AcsClientPrivateKeyPath),
			ValidationHelpers.ValidatePortNumber(options.AcsNatsBrokerPort),
			ValidationHelpers.ValidatePortNumber(options.AcsPortNumberBase)
		}
			.Where(failureMessage => failureMessage is not null)
			.ToImmutableList();
		foreach (var failureMessage in validationFailureMessages)
		{
			logger.LogError("Invalid ACS environment property: {FailureMessage}", failureMessage);
		}
		return validationFailureMessages.Any()
			? ValidateOptionsResult.Fail(validationFailureMessages)
			: ValidateOptionsResult.Success;
	}
}
